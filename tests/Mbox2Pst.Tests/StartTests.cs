using System.Windows.Forms;
using Xunit;

namespace Mbox2Pst.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartsUnlicensedInPstMode()
		{
			using (Window<frmMainControl> window = new Window<frmMainControl>())
			{
				Assert.True(window.Control("StopBtn").Visible);
				Assert.False(window.Control("SaveBtn").Visible);
				Assert.False(window.Control("cmbNames").Enabled);
				Assert.Equal(0, window.Get("_Mode"));
				Assert.True((bool)window.Get("_IsUnlicensed"));
			}
		}
	}
}
