/*
 * Drives a Windows Forms converter that turns saved HTML files into email messages with
 * Aspose.Email and writes them in the format picked in cmbSaveType. The two selection handlers
 * fill _FilesList and _SourceFolder. ConvertBtn_Click asks for a destination and starts one worker
 * on _Thread according to _Mode: SaveAsPst for 0, SaveAsMsg 1, SaveAsEml 2 and 3, SaveAsPdf 4,
 * SaveAsMbox 5, SaveAsMhtml 6, SaveAsDoc 7. Each worker strips _SourceFolder from every path to
 * rebuild the subfolder tree, names files through GetDisplayName, checks _StopSave between items
 * and reports through ShowProgress. Every worker ends with ResetUi, and CheckLicense
 * decides whether the 25-item cap and PDF watermark apply.
 */
#region Using directives

using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using FolderSelect;
using iTextSharp.text.pdf;
using Mbox2Pst.Helpers;
using Microsoft.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace Mbox2Pst
{
    /// <summary>
    /// Single form that holds all selection, conversion and license state; workers run on a
    /// background thread but read and reset this shared state directly.
    /// </summary>
    public class frmMainControl : Form
    {
        /// <summary>
        /// Name given to the PST's root store through ChangeDisplayName; ConvertBtn_Click sets it
        /// to the timestamped name offered in the save dialog, so it keeps that value even if the
        /// user types another file name.
        /// </summary>
        private string _PstDisplayName;

        /// <summary>
        /// Set true at the start of CheckLicense and cleared only when the registry value is found;
        /// while it is true every worker stops after 25 items and SaveAsPdf watermarks each page.
        /// </summary>
        private bool _IsUnlicensed;

        /// <summary>
        /// Written by the UI thread when the user confirms a cancel and read by the worker at the
        /// top of each item, so a run stops only between files; ResetUi sets it back to false.
        /// </summary>
        private bool _StopSave;

        /// <summary>
        /// Holds the latest worker so the cancel handlers can suspend it while the confirmation box
        /// is open; a finished thread stays referenced until the next run replaces it.
        /// </summary>
        private Thread _Thread;

        /// <summary>
        /// Index chosen in cmbNames: 0 keeps the source file's base name, 1 to 9 pick a pattern in
        /// GetDisplayName, and 10 uses the item's position in _FilesList.
        /// </summary>
        private int _NamingMethod;

        /// <summary>
        /// Index chosen in cmbSaveType that selects the worker: 0 writes a PST file, 5 a single
        /// MBOX file, and the others one output file per source item.
        /// </summary>
        private int _Mode;

        /// <summary>
        /// Root whose length is cut from each file path to get its relative path, so every entry in
        /// _FilesList must start with it; BrowseSource_Click sets it to the chosen folder and
        /// SelectFilesBtn_Click to the first selected file's folder.
        /// </summary>
        private string _SourceFolder;

        private IContainer components;

        private OpenFileDialog openFileDialog1;

        private SaveFileDialog saveFileDialog1;

        private RadioButton Rdtfilter;

        /// <summary>
        /// Hidden text box that only stores the chosen source folder for the recursive file search.
        /// </summary>
        private TextBox txtLoc;

        /// <summary>
        /// Shows the number of files found, followed by the StringTable.Get(1202) suffix.
        /// </summary>
        private Label label3;

        private Label label4;

        /// <summary>
        /// Hidden button whose Text serves as the running flag: ConvertBtn_Click sets it to
        /// StringTable.Get(3990) when a worker starts, the cancel handlers compare against that
        /// value, and ResetUi replaces it.
        /// </summary>
        private Button ReportBtn;

        private FolderBrowserDialog fbd;

        private Label LblSubCount;

        private ProgressBar prgProgress;

        private Label lblSaveCount;

        private Label lblPleaseWait;

        /// <summary>
        /// Hidden grid bound to _Exceptions; its first column's header and width are applied again
        /// after each rebinding because rebinding rebuilds the columns.
        /// </summary>
        private DataGridView dgException;

        private GroupBox groupBox1;

        private PictureBox BrowseSource;

        private PictureBox WebsiteBtn;

        private PictureBox AboutBtn;

        private PictureBox ExitBtn;

        private PictureBox FacebookBtn;

        private PictureBox ConvertBtn;

        private Button StopBtn;

        private Button SaveBtn;

        private ComboBox cmbNames;

        private Button btnSaveCancel;

        private ComboBox cmbSaveType;

        private PictureBox SelectFilesBtn;

        /// <summary>
        /// Hidden, disabled box holding the destination: the PST file path in mode 0, otherwise the
        /// timestamped output folder; workers read it for output paths and the final message, and
        /// ResetUi empties it.
        /// </summary>
        private TextBox txtFolderName;

        private Panel panel1;

        private Label label2;

        private Label label5;

        private OpenFileDialog openFileDialog4;

        private string _WindowTitle = string.Empty;

        /// <summary>
        /// Registry subkey name recovered by CheckLicense; StopBtn_Click also passes it as the
        /// argument to the program it starts.
        /// </summary>
        private string _RegistryKeyName = string.Empty;

        private string _MessageCaption = string.Empty;

        /// <summary>
        /// Set by ConvertBtn_Click to StringTable.Get(7590) for folder output or
        /// StringTable.Get(7630) for PST output, then compared against those values to choose the
        /// worker.
        /// </summary>
        private string _SaveDestination = string.Empty;

        /// <summary>
        /// Full paths to convert, in processing order; the index into this list is the item number
        /// used for the 25-item cap, the duplicate-name suffix and naming pattern 10.
        /// </summary>
        private ArrayList _FilesList = new ArrayList();

        public string GlobalFolderName = string.Empty;

        /// <summary>
        /// Rows shown in dgException, one MailItem per selected file; LoadData does not clear it,
        /// so repeated selections accumulate until ResetUi.
        /// </summary>
        private ArrayList _Exceptions = new ArrayList();

        private int _Counter = 1;

        /// <summary>
        /// Paths already added to _Exceptions, checked so that picking the same file in a later
        /// selection does not add a second grid row.
        /// </summary>
        private ArrayList _ExceptionFiles = new ArrayList();

        public frmMainControl()
        {
            InitializeComponent();
            // Every close request goes through the confirmation handler, which ends the whole
            // process on Yes, so a running worker stops with it.
            FormClosing += FormClosingHandler;
        }

        /// <summary>
        /// Binds the grid to the one-row placeholder from DefaultException so column 0 exists
        /// before its header and width are set; called at load and by ResetUi.
        /// </summary>
        private void SetDataGridViewHeaders()
        {
            dgException.DataSource = DefaultException();
            dgException.Columns[0].HeaderText = StringTable.Get(1146);
            dgException.Columns[0].Width = 1000;
        }

        /// <summary>
        /// Disposes the designer container's components when disposing is true, then lets Form
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Refills _FilesList either from a recursive search of the txtLoc folder or from the given
        /// names, chosen by comparing dirflag with StringTable.Get(1168). It then updates the count
        /// label, rebinds the grid and sets the progress bar maximum so one step equals one file.
        /// </summary>
        private void LoadData(string dirflag, string[] fileNames)
        {
            // Only the work list is cleared here; _Exceptions and _ExceptionFiles keep their
            // earlier entries.
            _FilesList.Clear();
            if (dirflag != StringTable.Get(1168))
            {
                string[] files = Directory.GetFiles(txtLoc.Text.Trim(), StringTable.Get(1177), SearchOption.AllDirectories);
                foreach (string file in files)
                {
                    // The folder branch keeps every match of the search pattern except names whose
                    // lower-case form ends with either excluded suffix.
                    if (!file.ToLower().EndsWith(StringTable.Get(1184)) && !file.ToLower().EndsWith(StringTable.Get(1193)))
                    {
                        _FilesList.Add(file);
                        MailItem item = new MailItem
                        {
                            FileName = file
                        };
                        _Counter++;
                        _Exceptions.Add(item);
                    }
                }
            }
            else
            {
                foreach (string file in fileNames)
                {
                    // Every given name goes into the work list, but a grid row is added only for a
                    // path not seen before.
                    _FilesList.Add(file);
                    if (!_ExceptionFiles.Contains(file))
                    {
                        MailItem item = new MailItem
                        {
                            FileName = file
                        };
                        _Counter++;
                        _Exceptions.Add(item);
                        _ExceptionFiles.Add(file);
                    }
                }
            }
            if (_FilesList.Count != 0)
            {
                label3.Text = _FilesList.Count + StringTable.Get(1202);
            }
            else
            {
                label3.Text = _FilesList.Count + StringTable.Get(1202);
            }
            // Setting DataSource to null first makes the grid re-read the changed ArrayList, which
            // raises no change notifications of its own.
            dgException.DataSource = null;
            dgException.DataSource = _Exceptions;
            dgException.Columns[0].HeaderText = StringTable.Get(1146);
            dgException.Columns[0].Width = 1000;
            // At least one row exists here whenever files were chosen, because _Exceptions already
            // holds those entries or earlier ones.
            dgException.Rows[0].Selected = true;
            // Workers report i + 1 after each item, so with N files the bar reaches its maximum N
            // on the last one.
            prgProgress.Maximum = _FilesList.Count;
        }

        /// <summary>
        /// CheckLicense runs first so the caption, title and buttons match the license state before
        /// the library licenses are applied and the grid is set up.
        /// </summary>
        private void frmMainControl_Load(object sender, EventArgs e)
        {
            CheckLicense();
            VerifiedLicenses();
            SetDataGridViewHeaders();
        }

        /// <summary>
        /// Sets _IsUnlicensed from the registry and adjusts the UI to match; StopBtn_Click calls it
        /// again after its external program exits, so it also resets the format and naming
        /// selections. It always returns true.
        /// </summary>
        private bool CheckLicense()
        {
            _IsUnlicensed = true;
            string encodedKey = StringTable.Get(1233);
            byte[] bytes = Encoding.UTF8.GetBytes(encodedKey);
            // The stored name becomes the real subkey name through GetBytes, which XORs each UTF-8
            // byte with 10; the result is kept for StopBtn_Click.
            var decoded = GetBytes(bytes, 10);
            _RegistryKeyName = Encoding.UTF8.GetString(decoded);
            try
            {
                // Looks under HKEY_CLASSES_ROOT; a missing key, a missing value, an empty value or
                // any registry exception all leave the copy unlicensed.
                RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(_RegistryKeyName);
                if (registryKey != null)
                {
                    object value = registryKey.GetValue(StringTable.Get(1246));
                    if (value != null && value.ToString() != "")
                    {
                        _IsUnlicensed = false;
                    }
                }
            }
            catch (Exception)
            {
            }
            if (_IsUnlicensed)
            {
                _MessageCaption = StringTable.Get(1273);
                _WindowTitle = StringTable.Get(1370);
                // Unlicensed copies hide SaveBtn and keep StopBtn, whose handler starts the
                // registration program; licensed copies do the reverse and also disable
                // WebsiteBtn.
                SaveBtn.Visible = false;
            }
            else
            {
                _MessageCaption = StringTable.Get(123);
                _WindowTitle = StringTable.Get(1461);
                StopBtn.Visible = false;
                SaveBtn.Visible = true;
                WebsiteBtn.Enabled = false;
            }
            Text = _WindowTitle;
            _NamingMethod = 0;
            // Setting these indexes raises the SelectedIndexChanged handlers only when the index
            // actually changes, so _NamingMethod and _Mode are also assigned directly to be 0 in
            // either case.
            cmbNames.SelectedIndex = 0;
            cmbSaveType.SelectedIndex = 0;
            _Mode = 0;
            // Mode 0 writes a PST, which has no per-file names, so the pattern list starts
            // disabled.
            cmbNames.Enabled = false;
            BrowseSource.Focus();
            return true;
        }

        /// <summary>
        /// Returns a list holding one MailItem with an empty FileName, giving the grid a blank row
        /// and its column.
        /// </summary>
        private ArrayList DefaultException()
        {
            MailItem item = new MailItem
            {
                FileName = string.Empty
            };
            return new ArrayList
            {
                item
            };
        }

        /// <summary>
        /// Builds an output base name from the message's subject, sender and date according to
        /// _NamingMethod; index is the item index and is returned as text for pattern 10. Any other
        /// pattern number, including 0, yields an empty string.
        /// </summary>
        private string GetDisplayName(MailMessage msg, int index)
        {
            string subject = string.Empty;
            string from = string.Empty;
            string day = string.Empty;
            string month = string.Empty;
            string year = string.Empty;
            string hour = string.Empty;
            string minute = string.Empty;
            string second = string.Empty;
            try
            {
                // Each field is read in its own try, so a missing subject, sender or date leaves
                // only that part empty instead of failing the whole name.
                if (msg.Subject.ToString().Length > 0)
                {
                    subject = msg.Subject.ToString();
                    subject.Trim();
                    // Characters Windows does not allow in file names, plus tab and newline,
                    // become underscores; for example the subject "Re: Q3?" becomes "Re_ Q3_".
                    subject = subject.Replace(':', '_');
                    subject = subject.Replace('*', '_');
                    subject = subject.Replace('?', '_');
                    subject = subject.Replace('>', '_');
                    subject = subject.Replace('<', '_');
                    subject = subject.Replace('|', '_');
                    subject = subject.Replace('"', '_');
                    subject = subject.Replace('\\', '_');
                    subject = subject.Replace('/', '_');
                    subject = subject.Replace('\t', '_');
                    subject = subject.Replace('\n', '_');
                }
            }
            catch
            {
            }
            try
            {
                // The sender is turned into text as the library formats the address, then cleaned
                // the same way as the subject.
                if (msg.From.ToString().Length > 0)
                {
                    from = msg.From.ToString();
                    from.Trim();
                    from = from.Replace(':', '_');
                    from = from.Replace('*', '_');
                    from = from.Replace('?', '_');
                    from = from.Replace('>', '_');
                    from = from.Replace('<', '_');
                    from = from.Replace('|', '_');
                    from = from.Replace('"', '_');
                    from = from.Replace('\\', '_');
                    from = from.Replace('/', '_');
                    from = from.Replace('\t', '_');
                    from = from.Replace('\n', '_');
                }
            }
            catch
            {
            }
            try
            {
                // Date parts are plain integers without zero padding: 5 March 2021 at 09:07:03
                // gives day "5", month "3", year "2021", hour "9", minute "7" and second "3".
                day = msg.Date.Day.ToString();
                month = msg.Date.Month.ToString();
                year = msg.Date.Year.ToString();
                hour = msg.Date.Hour.ToString();
                minute = msg.Date.Minute.ToString();
                second = msg.Date.Second.ToString();
            }
            catch
            {
            }
            // Parts are joined with the separator strings StringTable.Get(1578), 1581 and, in
            // pattern 5, 1165. Patterns 6 and 7 put hour and minute together with nothing between,
            // so 09:07 gives "97" and 19:07 gives "197".
            switch (_NamingMethod)
            {
                default:
                    return string.Empty;
                case 9:
                    return year + StringTable.Get(1581) + month + StringTable.Get(1581) + day + StringTable.Get(1578) + from + StringTable.Get(1578) + subject;
                case 8:
                    return month + StringTable.Get(1581) + day + StringTable.Get(1581) + year + StringTable.Get(1578) + subject + StringTable.Get(1578) + from;
                case 7:
                    return from + StringTable.Get(1578) + year + StringTable.Get(1581) + month + StringTable.Get(1581) + day + StringTable.Get(1581) + hour + minute;
                case 6:
                    return year + StringTable.Get(1581) + month + StringTable.Get(1581) + day + StringTable.Get(1581) + hour + minute;
                case 5:
                    return year + StringTable.Get(1581) + month + StringTable.Get(1581) + day + StringTable.Get(1165) + hour + StringTable.Get(1578) + minute + StringTable.Get(1578) + second + StringTable.Get(1578) + from + StringTable.Get(1578) + subject;
                case 4:
                    return day + StringTable.Get(1581) + month + StringTable.Get(1581) + year + StringTable.Get(1578) + from + StringTable.Get(1578) + subject;
                case 3:
                    return from + StringTable.Get(1578) + subject + StringTable.Get(1578) + day + StringTable.Get(1581) + month + StringTable.Get(1581) + year;
                case 2:
                    return from + StringTable.Get(1578) + subject + StringTable.Get(1578) + year + StringTable.Get(1581) + month + StringTable.Get(1581) + day;
                case 1:
                    return subject + StringTable.Get(1578) + day + StringTable.Get(1581) + month + StringTable.Get(1581) + year;
                // Pattern 10 ignores the message and uses the position in _FilesList, so the
                // thirteenth file gets "12".
                case 10:
                    return index.ToString();
            }
        }

        /// <summary>
        /// Wired to saveFileDialog1.FileOk; it does nothing, so the dialog accepts whatever name is
        /// chosen.
        /// </summary>
        private void saveFileDialog1_FileOk(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Worker for mode 0. It creates a Unicode PST at the txtFolderName path and adds each
        /// loaded message under an Inbox-type folder named after the source folder, rebuilding the
        /// source subfolders beneath it. It then adds the standard folders, closes the file and
        /// reports. An exception outside the per-item handling resets the form and is shown in a
        /// message box.
        /// </summary>
        private void SaveAsPst()
        {
            try
            {
                PersonalStorage personalStorage = PersonalStorage.Create(txtFolderName.Text.Trim(), FileFormatVersion.Unicode);
                personalStorage.Store.ChangeDisplayName(_PstDisplayName);
                // Standard folder names that are added to the root after the messages, and only
                // where the root lacks them.
                ArrayList defaultFolders = new ArrayList();
                defaultFolders.Add(StringTable.Get(1584));
                defaultFolders.Add(StringTable.Get(1595));
                defaultFolders.Add(StringTable.Get(1608));
                defaultFolders.Add(StringTable.Get(1631));
                defaultFolders.Add(StringTable.Get(1644));
                defaultFolders.Add(StringTable.Get(1663));
                defaultFolders.Add(StringTable.Get(1684));
                ShowProgress(0);
                var sourceLength = _SourceFolder.Length;
                ShowProgress(0);
                for (var m = 0; m < _FilesList.Count; m++)
                {
                    try
                    {
                        if (_StopSave)
                        {
                            break;
                        }
                        // The top folder is requested for every item, and when creating it throws,
                        // the predefined Inbox is fetched instead. If _SourceFolder has no
                        // backslash, the folder gets the default name from StringTable.Get(1584).
                        FolderInfo folderInfo = null;
                        var folderName = string.Empty;
                        var index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            folderName = _SourceFolder.Substring(index + 1);
                            try
                            {
                                folderInfo = personalStorage.CreatePredefinedFolder(folderName, StandardIpmFolder.Inbox);
                            }
                            catch
                            {
                                folderInfo = personalStorage.GetPredefinedFolder(StandardIpmFolder.Inbox);
                            }
                        }
                        else
                        {
                            folderInfo = personalStorage.CreatePredefinedFolder(StringTable.Get(1584), StandardIpmFolder.Inbox);
                        }
                        // Takes the path after the source root and its backslash: source
                        // "C:\Mail\Work" and file "C:\Mail\Work\2020\Jan\a.html" give
                        // "2020\Jan\a.html".
                        var relativePath = _FilesList[m].ToString().Substring(sourceLength + 1);
                        index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            // Each pass takes the leading directory name, reuses or adds that
                            // subfolder under the current folder, and drops the name and its
                            // backslash; "2020\Jan\a.html" descends into 2020, then Jan, and stops
                            // at "a.html".
                            while (index != -1)
                            {
                                index = relativePath.IndexOf(Path.DirectorySeparatorChar);
                                if (index == -1)
                                {
                                    break;
                                }
                                var subFolderName = relativePath.Substring(0, index);
                                var subFolder = folderInfo.GetSubFolder(subFolderName);
                                folderInfo = ((subFolder != null) ? subFolder : folderInfo.AddSubFolder(subFolderName));
                                relativePath = relativePath.Remove(0, index + 1);
                            }
                        }
                        // Index 25 is the 26th file, so an unlicensed run stores at most files 0
                        // to 24.
                        if (_IsUnlicensed && m >= 25)
                        {
                            break;
                        }
                        try
                        {
                            if (folderInfo != null)
                            {
                                // Each file is parsed as HTML into a MailMessage; a file that
                                // fails to load or store is skipped without notice, but progress
                                // still advances for it.
                                var mailMessage = MailMessage.Load(_FilesList[m].ToString(), new HtmlLoadOptions());
                                var fileName = string.Empty;
                                var nameIndex = _FilesList[m].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                                if (nameIndex != -1)
                                {
                                    fileName = _FilesList[m].ToString().Substring(nameIndex + 1);
                                }
                                try
                                {
                                    // A message with an empty subject takes the file name as its
                                    // subject and the file's last write time as its date, so it
                                    // still has both in the PST.
                                    if (mailMessage.Subject == string.Empty)
                                    {
                                        mailMessage.Subject = fileName;
                                        var lastWriteTime = File.GetLastWriteTime(_FilesList[m].ToString());
                                        mailMessage.Date = lastWriteTime;
                                    }
                                }
                                catch
                                {
                                }
                                // Cleared so the stored item is not flagged as a draft;
                                // MapiMessage.FromMailMessage then converts it to the MAPI form
                                // that the PST stores.
                                mailMessage.IsDraft = false;
                                var msg = MapiMessage.FromMailMessage(mailMessage);
                                folderInfo.AddMessage(msg);
                            }
                        }
                        catch
                        {
                        }
                        // Reports the one-based count of items handled so far.
                        ShowProgress(m + 1);
                    }
                    catch
                    {
                    }
                }
                foreach (string current in defaultFolders)
                {
                    if (personalStorage.RootFolder.GetSubFolder(current) == null)
                    {
                        personalStorage.RootFolder.AddSubFolder(current);
                    }
                }
                // Disposing closes the PST, which happens before the result message and folder
                // opening so the file is complete when the user sees it.
                personalStorage.Dispose();
                // The message starts with the stopped or finished text depending on _StopSave,
                // followed by the destination path.
                var message = _StopSave ? StringTable.Get(1701) : StringTable.Get(1740);
                message = message + StringTable.Get(1809) + txtFolderName.Text.Trim();
                var outputDir = string.Empty;
                // Keeps the folder part of the PST path with its trailing backslash:
                // "D:\Out\Backup.pst" gives "D:\Out\". A path without a backslash leaves it empty,
                // so no folder is opened.
                var dirIndex = txtFolderName.Text.LastIndexOf(Path.DirectorySeparatorChar);
                if (dirIndex != -1)
                {
                    outputDir = txtFolderName.Text.Remove(dirIndex + 1);
                }
                // ResetUi clears txtFolderName, so everything needed from it is read first;
                // ResetUi moves itself onto the UI thread.
                ResetUi();
                TopMostMessageBox.Show(message, _MessageCaption);
                // Unlicensed runs show an extra notice after the result.
                if (_IsUnlicensed)
                {
                    message = StringTable.Get(1876);
                    TopMostMessageBox.Show(message, _MessageCaption);
                }
                if (Directory.Exists(outputDir))
                {
                    // Starts the program named by StringTable.Get(2076) with the output folder as
                    // its argument, only when that folder exists.
                    Process.Start(StringTable.Get(2076), outputDir);
                }
            }
            catch (Exception ex)
            {
                ResetUi();
                TopMostMessageBox.Show(ex.Message, string.Empty);
            }
        }

        /// <summary>
        /// Worker for modes 2 and 3. It loads each HTML file as a message and saves it as EML,
        /// mirroring the source subfolders under a folder named after the source folder inside the
        /// destination. Failures at every level are caught, so a bad file only loses its own
        /// output.
        /// </summary>
        private void SaveAsEml()
        {
            try
            {
                ShowProgress(0);
                // Length of the source root, used to cut the root and its following backslash off
                // each file path.
                var sourceLength = _SourceFolder.Length;
                for (var i = 0; i < _FilesList.Count; i++)
                {
                    try
                    {
                        if (_StopSave)
                        {
                            break;
                        }
                        // The base name is the file name without its last extension:
                        // "C:\Mail\a.b.html" gives "a.b".
                        var baseName = string.Empty;
                        var index = _FilesList[i].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            baseName = _FilesList[i].ToString().Substring(index + 1);
                            index = baseName.LastIndexOf('.');
                            if (index != -1)
                            {
                                baseName = baseName.Substring(0, index);
                            }
                        }
                        // The output root is the destination joined by the StringTable.Get(2101)
                        // separator to the source folder's last segment, created when missing;
                        // source "C:\Mail\Work" therefore yields a "Work" folder inside the
                        // destination.
                        var targetDir = string.Empty;
                        index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            targetDir = _SourceFolder.Substring(index + 1);
                            try
                            {
                                targetDir = txtFolderName.Text + StringTable.Get(2101) + targetDir;
                                if (!Directory.Exists(targetDir))
                                {
                                    Directory.CreateDirectory(targetDir);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            targetDir = txtFolderName.Text;
                        }
                        // Same relative-path walk as in SaveAsPst, but here each directory
                        // segment becomes a real folder under targetDir and is created when
                        // missing.
                        var relativePath = _FilesList[i].ToString().Substring(sourceLength + 1);
                        index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            while (index != -1)
                            {
                                index = relativePath.IndexOf(Path.DirectorySeparatorChar);
                                if (index == -1)
                                {
                                    break;
                                }
                                var subDir = relativePath.Substring(0, index);
                                if (!Directory.Exists(targetDir + StringTable.Get(2101) + subDir))
                                {
                                    targetDir = targetDir + StringTable.Get(2101) + subDir;
                                    Directory.CreateDirectory(targetDir);
                                }
                                else
                                {
                                    targetDir = targetDir + StringTable.Get(2101) + subDir;
                                }
                                relativePath = relativePath.Remove(0, index + 1);
                            }
                        }
                        // From index 25 on, an unlicensed copy converts nothing more.
                        if (_IsUnlicensed && i >= 25)
                        {
                            break;
                        }
                        try
                        {
                            var displayName = string.Empty;
                            var outputPath = string.Empty;
                            var mailMessage = MailMessage.Load(_FilesList[i].ToString(), new HtmlLoadOptions());
                            // With a pattern the name comes from GetDisplayName; if that file
                            // already exists, the separator and the item index are appended, so
                            // "Report" at index 7 becomes "Report", the separator and "7",
                            // followed by the extension.
                            if (_NamingMethod != 0)
                            {
                                displayName = GetDisplayName(mailMessage, i);
                                outputPath = targetDir + StringTable.Get(2101) + displayName + StringTable.Get(2104);
                                if (File.Exists(outputPath))
                                {
                                    outputPath = targetDir + StringTable.Get(2101) + displayName + StringTable.Get(1578) + i.ToString() + StringTable.Get(2104);
                                }
                                // This probe tries to create the file at the chosen path and
                                // ignores any exception. If the file exists afterwards, the name
                                // is usable and the empty file is removed. Otherwise, for example
                                // when the path is longer than the system allows, the path falls
                                // back to targetDir, StringTable.Get(2113) and the item index.
                                try
                                {
                                    using (File.Create(outputPath))
                                    {
                                        File.Create(outputPath).Close();
                                    }
                                }
                                catch
                                {
                                }
                                if (File.Exists(outputPath))
                                {
                                    File.Delete(outputPath);
                                }
                                else
                                {
                                    outputPath = targetDir + StringTable.Get(2113) + i + StringTable.Get(2104);
                                }
                            }
                            else
                            {
                                // Without a pattern the source base name is kept, with the same
                                // index suffix when that file already exists.
                                outputPath = targetDir + StringTable.Get(2101) + baseName + StringTable.Get(2104);
                                if (File.Exists(outputPath))
                                {
                                    outputPath = targetDir + StringTable.Get(2101) + baseName + StringTable.Get(1578) + i.ToString() + StringTable.Get(2104);
                                }
                            }
                            // Mode 3 appends StringTable.Get(2122) to the full path, after the
                            // extension.
                            if (_Mode == 3)
                            {
                                outputPath += StringTable.Get(2122);
                            }
                            mailMessage.IsDraft = false;
                            mailMessage.Save(outputPath, SaveOptions.DefaultEml);
                        }
                        catch
                        {
                        }
                        // Runs even when the save failed, since that failure is caught just above.
                        ShowProgress(i + 1);
                    }
                    catch { }
                }
                string message = _StopSave ? StringTable.Get(1701) : StringTable.Get(1740);
                message = message + StringTable.Get(1809) + txtFolderName.Text.Trim();
                // Read before ResetUi empties the text box; the destination root is the folder
                // that gets opened.
                string outputDir = txtFolderName.Text;
                ResetUi();
                TopMostMessageBox.Show(message, _MessageCaption);
                if (_IsUnlicensed)
                {
                    message = StringTable.Get(2125);
                    TopMostMessageBox.Show(message, _MessageCaption);
                }
                if (Directory.Exists(outputDir))
                {
                    Process.Start(StringTable.Get(2076), outputDir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Worker for mode 1. It follows the same per-file flow as SaveAsEml, but saves each
        /// message as a Unicode MSG file with the StringTable.Get(2323) extension.
        /// </summary>
        private void SaveAsMsg()
        {
            try
            {
                ShowProgress(0);
                // Length of the source root, removed together with the next backslash from each
                // path.
                var sourceLength = _SourceFolder.Length;
                for (var i = 0; i < _FilesList.Count; i++)
                {
                    try
                    {
                        if (_StopSave)
                        {
                            break;
                        }
                        var baseName = string.Empty;
                        var index = _FilesList[i].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            baseName = _FilesList[i].ToString().Substring(index + 1);
                            index = baseName.LastIndexOf('.');
                            if (index != -1)
                            {
                                baseName = baseName.Substring(0, index);
                            }
                        }
                        // Same output-root rule as SaveAsEml: the destination plus the source
                        // folder's last segment, or the destination itself when _SourceFolder has
                        // no backslash.
                        var targetDir = string.Empty;
                        index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            targetDir = _SourceFolder.Substring(index + 1);
                            try
                            {
                                targetDir = txtFolderName.Text + StringTable.Get(2101) + targetDir;
                                if (!Directory.Exists(targetDir))
                                {
                                    Directory.CreateDirectory(targetDir);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            targetDir = txtFolderName.Text;
                        }
                        // Relative path and subfolder creation work as in SaveAsEml.
                        var relativePath = _FilesList[i].ToString().Substring(sourceLength + 1);
                        index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            while (index != -1)
                            {
                                index = relativePath.IndexOf(Path.DirectorySeparatorChar);
                                if (index == -1)
                                {
                                    break;
                                }
                                var subDir = relativePath.Substring(0, index);
                                if (!Directory.Exists(targetDir + StringTable.Get(2101) + subDir))
                                {
                                    targetDir = targetDir + StringTable.Get(2101) + subDir;
                                    Directory.CreateDirectory(targetDir);
                                }
                                else
                                {
                                    targetDir = targetDir + StringTable.Get(2101) + subDir;
                                }
                                relativePath = relativePath.Remove(0, index + 1);
                            }
                        }
                        // Unlicensed copies stop before index 25.
                        if (_IsUnlicensed && i >= 25)
                        {
                            break;
                        }
                        try
                        {
                            var displayName = string.Empty;
                            var outputPath = string.Empty;
                            var mailMessage = MailMessage.Load(_FilesList[i].ToString(), new HtmlLoadOptions());
                            // Naming, the collision suffix and the create-and-delete probe follow
                            // SaveAsEml, using the MSG extension.
                            if (_NamingMethod != 0)
                            {
                                displayName = GetDisplayName(mailMessage, i);
                                outputPath = targetDir + StringTable.Get(2101) + displayName + StringTable.Get(2323);
                                if (File.Exists(outputPath))
                                {
                                    outputPath = targetDir + StringTable.Get(2101) + displayName + StringTable.Get(1578) + i.ToString() + StringTable.Get(2323);
                                }
                                try
                                {
                                    using (File.Create(outputPath))
                                    {
                                        File.Create(outputPath).Close();
                                    }
                                }
                                catch
                                {
                                }
                                if (File.Exists(outputPath))
                                {
                                    File.Delete(outputPath);
                                }
                                else
                                {
                                    outputPath = targetDir + StringTable.Get(2113) + i + StringTable.Get(2323);
                                }
                            }
                            else
                            {
                                outputPath = targetDir + StringTable.Get(2101) + baseName + StringTable.Get(2323);
                                if (File.Exists(outputPath))
                                {
                                    outputPath = targetDir + StringTable.Get(2101) + baseName + StringTable.Get(1578) + i.ToString() + StringTable.Get(2323);
                                }
                            }
                            mailMessage.IsDraft = false;
                            // DefaultMsgUnicode writes the Unicode variant of the MSG format.
                            mailMessage.Save(outputPath, SaveOptions.DefaultMsgUnicode);
                        }
                        catch
                        {
                        }
                        ShowProgress(i + 1);
                    }
                    catch { }
                }
                string message = _StopSave ? StringTable.Get(1701) : StringTable.Get(1740);
                message = message + StringTable.Get(1809) + txtFolderName.Text.Trim();
                string outputDir = txtFolderName.Text;
                ResetUi();
                TopMostMessageBox.Show(message, _MessageCaption);
                if (_IsUnlicensed)
                {
                    message = StringTable.Get(2125);
                    TopMostMessageBox.Show(message, _MessageCaption);
                }
                if (Directory.Exists(outputDir))
                {
                    Process.Start(StringTable.Get(2076), outputDir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Worker for mode 4. It converts each HTML file directly to PDF with Aspose.Words, while
        /// the loaded MailMessage only supplies the naming fields. It then passes the PDF through
        /// iTextSharp, which stamps a diagonal watermark on every page when the copy is unlicensed.
        /// </summary>
        private void SaveAsPdf()
        {
            try
            {
                ShowProgress(0);
                var sourceLength = _SourceFolder.Length;
                for (var i = 0; i < _FilesList.Count; i++)
                {
                    try
                    {
                        if (_StopSave)
                        {
                            break;
                        }
                        var baseName = string.Empty;
                        var index = _FilesList[i].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            baseName = _FilesList[i].ToString().Substring(index + 1);
                            index = baseName.LastIndexOf('.');
                            if (index != -1)
                            {
                                baseName = baseName.Substring(0, index);
                            }
                        }
                        var targetDir = string.Empty;
                        index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            targetDir = _SourceFolder.Substring(index + 1);
                            try
                            {
                                targetDir = txtFolderName.Text + StringTable.Get(2101) + targetDir;
                                if (!Directory.Exists(targetDir))
                                {
                                    Directory.CreateDirectory(targetDir);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            targetDir = txtFolderName.Text;
                        }
                        var relativePath = _FilesList[i].ToString().Substring(sourceLength + 1);
                        if ((index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar)) != -1)
                        {
                            while (index != -1)
                            {
                                index = relativePath.IndexOf(Path.DirectorySeparatorChar);
                                if (index == -1)
                                {
                                    break;
                                }
                                var subDir = relativePath.Substring(0, index);
                                if (!Directory.Exists(targetDir + StringTable.Get(2101) + subDir))
                                {
                                    targetDir = targetDir + StringTable.Get(2101) + subDir;
                                    Directory.CreateDirectory(targetDir);
                                }
                                else
                                {
                                    targetDir = targetDir + StringTable.Get(2101) + subDir;
                                }
                                relativePath = relativePath.Remove(0, index + 1);
                            }
                        }
                        if (_IsUnlicensed && i >= 25)
                        {
                            break;
                        }
                        // The load sits outside the inner try, so a file that cannot be read as a
                        // message skips both its PDF and its progress update.
                        var mailMessage = MailMessage.Load(_FilesList[i].ToString(), new HtmlLoadOptions());
                        PdfReader pdfReader = null;
                        FileStream fileStream = null;
                        try
                        {
                            var outputPath = string.Empty;
                            if (_NamingMethod != 0)
                            {
                                // The candidate name is built and probed as in SaveAsEml, and the
                                // probe then runs a second time on the chosen path with the same
                                // index-based fallback.
                                var displayName = GetDisplayName(mailMessage, i);
                                var candidatePath = targetDir + StringTable.Get(2101) + displayName + StringTable.Get(2332);
                                if (File.Exists(candidatePath))
                                {
                                    candidatePath = targetDir + StringTable.Get(2101) + displayName + StringTable.Get(1578) + i.ToString() + StringTable.Get(2332);
                                }
                                try
                                {
                                    using (File.Create(candidatePath))
                                    {
                                        File.Create(candidatePath).Close();
                                    }
                                }
                                catch
                                {
                                }
                                if (File.Exists(candidatePath))
                                {
                                    File.Delete(candidatePath);
                                }
                                else
                                {
                                    candidatePath = targetDir + StringTable.Get(2113) + i + StringTable.Get(2332);
                                }
                                outputPath = candidatePath;
                                try
                                {
                                    using (File.Create(outputPath))
                                    {
                                        File.Create(outputPath).Close();
                                    }
                                }
                                catch
                                {
                                }
                                if (File.Exists(outputPath))
                                {
                                    File.Delete(outputPath);
                                }
                                else
                                {
                                    outputPath = targetDir + StringTable.Get(2113) + i + StringTable.Get(2332);
                                }
                            }
                            else
                            {
                                outputPath = targetDir + StringTable.Get(2101) + baseName + StringTable.Get(2332);
                                if (File.Exists(outputPath))
                                {
                                    outputPath = targetDir + StringTable.Get(2101) + baseName + StringTable.Get(1578) + i.ToString() + StringTable.Get(2332);
                                }
                            }
                            // Aspose.Words reads the HTML file itself and takes the output format
                            // from the path's extension.
                            new Aspose.Words.Document(_FilesList[i].ToString()).Save(outputPath);
                            // The stamped copy goes to one fixed name in the target folder and is
                            // rewritten for every file, so items must be handled one at a time.
                            var stampedPath = targetDir + StringTable.Get(2101) + StringTable.Get(2341) + StringTable.Get(2332);
                            pdfReader = new PdfReader(outputPath);
                            fileStream = new FileStream(stampedPath, FileMode.Create);
                            // The stamper copies the source PDF into the stream; for licensed
                            // copies nothing is drawn and the copy is discarded below.
                            PdfStamper pdfStamper = new PdfStamper(pdfReader, fileStream);
                            if (_IsUnlicensed)
                            {
                                // iTextSharp numbers pages from 1 to NumberOfPages inclusive.
                                for (var page = 1; page <= pdfReader.NumberOfPages; page++)
                                {
                                    iTextSharp.text.Rectangle pageSize = pdfReader.GetPageSizeWithRotation(page);
                                    // Text is drawn on the under-content layer, behind the page's
                                    // own content, at 40 points, 40 percent opacity and in blue.
                                    var pdfContentByte = pdfStamper.GetUnderContent(page);
                                    pdfContentByte.SetFontAndSize(BaseFont.CreateFont(StringTable.Get(2352), StringTable.Get(2381), false), 40f);
                                    var pdfGState = new PdfGState
                                    {
                                        FillOpacity = 0.4f
                                    };
                                    pdfContentByte.SetGState(pdfGState);
                                    pdfContentByte.SetColorFill(iTextSharp.text.BaseColor.Blue);
                                    pdfContentByte.BeginText();
                                    // Alignment 1 centres the text on the page midpoint, rotated
                                    // 45 degrees; an A4 page of 595 by 842 points puts the anchor
                                    // at 297.5, 421.
                                    pdfContentByte.ShowTextAligned(1, StringTable.Get(2394), pageSize.Width / 2f, pageSize.Height / 2f, 45f);
                                    pdfContentByte.EndText();
                                }
                            }
                            // Closing the stamper finishes the stamped file; the reader is closed
                            // after it so the plain PDF can be deleted below.
                            pdfStamper.Close();
                            pdfReader.Close();
                            // Unlicensed: the plain PDF is replaced by the stamped copy under the
                            // same name, and the temporary file is removed. Licensed: only the
                            // temporary copy is removed, leaving the plain PDF.
                            if (_IsUnlicensed)
                            {
                                if (File.Exists(stampedPath))
                                {
                                    if (File.Exists(outputPath))
                                    {
                                        File.Delete(outputPath);
                                    }
                                    File.Copy(stampedPath, outputPath);
                                    File.Delete(stampedPath);
                                }
                            }
                            else
                            {
                                if (File.Exists(stampedPath))
                                {
                                    File.Delete(stampedPath);
                                }
                            }
                        }
                        catch
                        {
                            // A failed stamp leaves the reader and the stamped copy open; closing
                            // them frees both files.
                            pdfReader?.Close();
                            fileStream?.Close();
                        }
                        ShowProgress(i + 1);
                    }
                    catch { }
                }
                string message = _StopSave ? StringTable.Get(1701) : StringTable.Get(1740);
                message = message + StringTable.Get(1809) + txtFolderName.Text.Trim();
                string outputDir = txtFolderName.Text;
                ResetUi();
                TopMostMessageBox.Show(message, _MessageCaption);
                if (_IsUnlicensed)
                {
                    message = StringTable.Get(2125);
                    TopMostMessageBox.Show(message, _MessageCaption);
                }
                if (Directory.Exists(outputDir))
                {
                    Process.Start(StringTable.Get(2076), outputDir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Worker for mode 7. It uses the same folder and naming flow as SaveAsPdf, but
        /// Aspose.Words saves each HTML file in the Word binary format under the
        /// StringTable.Get(2431) extension, with no watermark step.
        /// </summary>
        private void SaveAsDoc()
        {
            try
            {
                ShowProgress(0);
                // Length of the source root, cut off each path together with the following
                // backslash.
                var sourceLength = _SourceFolder.Length;
                for (var i = 0; i < _FilesList.Count; i++)
                {
                    try
                    {
                        if (_StopSave)
                        {
                            break;
                        }
                        var baseName = string.Empty;
                        var index = _FilesList[i].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            baseName = _FilesList[i].ToString().Substring(index + 1);
                            index = baseName.LastIndexOf('.');
                            if (index != -1)
                            {
                                baseName = baseName.Substring(0, index);
                            }
                        }
                        var targetDir = string.Empty;
                        index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            targetDir = _SourceFolder.Substring(index + 1);
                            try
                            {
                                targetDir = txtFolderName.Text + StringTable.Get(2101) + targetDir;
                                if (!Directory.Exists(targetDir))
                                {
                                    Directory.CreateDirectory(targetDir);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            targetDir = txtFolderName.Text;
                        }
                        var relativePath = _FilesList[i].ToString().Substring(sourceLength + 1);
                        if ((index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar)) != -1)
                        {
                            while (index != -1)
                            {
                                index = relativePath.IndexOf(Path.DirectorySeparatorChar);
                                if (index == -1)
                                {
                                    break;
                                }
                                var subDir = relativePath.Substring(0, index);
                                if (!Directory.Exists(targetDir + StringTable.Get(2101) + subDir))
                                {
                                    targetDir = targetDir + StringTable.Get(2101) + subDir;
                                    Directory.CreateDirectory(targetDir);
                                }
                                else
                                {
                                    targetDir = targetDir + StringTable.Get(2101) + subDir;
                                }
                                relativePath = relativePath.Remove(0, index + 1);
                            }
                        }
                        if (_IsUnlicensed && i >= 25)
                        {
                            break;
                        }
                        // As in SaveAsPdf, a file that fails to load skips both its output and its
                        // progress update.
                        var mailMessage = MailMessage.Load(_FilesList[i].ToString(), new HtmlLoadOptions());
                        try
                        {
                            var outputPath = string.Empty;
                            if (_NamingMethod != 0)
                            {
                                // Naming, the collision suffix and both probe passes match
                                // SaveAsPdf, using this extension.
                                var displayName = GetDisplayName(mailMessage, i);
                                var candidatePath = targetDir + StringTable.Get(2101) + displayName + StringTable.Get(2431);
                                if (File.Exists(candidatePath))
                                {
                                    candidatePath = targetDir + StringTable.Get(2101) + displayName + StringTable.Get(1578) + i.ToString() + StringTable.Get(2431);
                                }
                                try
                                {
                                    using (File.Create(candidatePath))
                                    {
                                        File.Create(candidatePath).Close();
                                    }
                                }
                                catch
                                {
                                }
                                if (File.Exists(candidatePath))
                                {
                                    File.Delete(candidatePath);
                                }
                                else
                                {
                                    candidatePath = targetDir + StringTable.Get(2113) + i + StringTable.Get(2431);
                                }
                                outputPath = candidatePath;
                                try
                                {
                                    using (File.Create(outputPath))
                                    {
                                        File.Create(outputPath).Close();
                                    }
                                }
                                catch
                                {
                                }
                                if (File.Exists(outputPath))
                                {
                                    File.Delete(outputPath);
                                }
                                else
                                {
                                    outputPath = targetDir + StringTable.Get(2113) + i + StringTable.Get(2431);
                                }
                            }
                            else
                            {
                                outputPath = targetDir + StringTable.Get(2101) + baseName + StringTable.Get(2431);
                                if (File.Exists(outputPath))
                                {
                                    outputPath = targetDir + StringTable.Get(2101) + baseName + StringTable.Get(1578) + i.ToString() + StringTable.Get(2431);
                                }
                            }
                            // The format is given explicitly here rather than taken from the
                            // extension.
                            new Aspose.Words.Document(_FilesList[i].ToString()).Save(outputPath, Aspose.Words.SaveFormat.Doc);
                        }
                        catch
                        {
                        }
                        ShowProgress(i + 1);
                    }
                    catch { }
                }
                string message = _StopSave ? StringTable.Get(1701) : StringTable.Get(1740);
                message = message + StringTable.Get(1809) + txtFolderName.Text.Trim();
                string outputDir = txtFolderName.Text;
                ResetUi();
                TopMostMessageBox.Show(message, _MessageCaption);
                if (_IsUnlicensed)
                {
                    message = StringTable.Get(2125);
                    TopMostMessageBox.Show(message, _MessageCaption);
                }
                if (Directory.Exists(outputDir))
                {
                    Process.Start(StringTable.Get(2076), outputDir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Worker for mode 5. It appends every message to one MBOX file in the destination, named
        /// after the source folder, so neither naming patterns nor subfolder mirroring apply.
        /// </summary>
        private void SaveAsMbox()
        {
            try
            {
                var mboxName = string.Empty;
                var index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar);
                // Without a backslash in _SourceFolder, the file gets the default name from
                // StringTable.Get(2440).
                if (index != -1)
                {
                    mboxName = _SourceFolder.Substring(index + 1);
                }
                else
                {
                    mboxName = StringTable.Get(2440);
                }
                // MboxrdStorageWriter writes the mboxrd variant of MBOX, in which body lines
                // starting with "From " get an extra leading ">".
                MboxrdStorageWriter outStorageWriter = new MboxrdStorageWriter(txtFolderName.Text + StringTable.Get(2101) + mboxName + StringTable.Get(2455), false);
                ShowProgress(0);
                var fileIndex = 0;
                // The increment sits after the try, so a failed item still moves on to the next
                // index.
                while (fileIndex < _FilesList.Count)
                {
                    try
                    {
                        if (_StopSave)
                        {
                            break;
                        }
                        // Checked before loading, so an unlicensed run writes at most 25 messages.
                        if (_IsUnlicensed && fileIndex >= 25)
                        {
                            break;
                        }
                        try
                        {
                            MailMessage mailMessage = MailMessage.Load(_FilesList[fileIndex].ToString(), new HtmlLoadOptions());
                            mailMessage.IsDraft = false;
                            // Messages are appended in _FilesList order.
                            outStorageWriter.WriteMessage(mailMessage);
                        }
                        catch
                        {
                        }
                        // Runs even when this message failed, since that failure is caught just
                        // above.
                        ShowProgress(fileIndex + 1);
                    }
                    catch { }
                    fileIndex++;
                }
                // Disposing flushes and closes the MBOX file before the result is shown.
                outStorageWriter.Dispose();
                var message = _StopSave ? StringTable.Get(1701) : StringTable.Get(1740);
                message = message + StringTable.Get(1809) + txtFolderName.Text.Trim();
                var outputDir = txtFolderName.Text;
                ResetUi();
                TopMostMessageBox.Show(message, _MessageCaption);
                if (_IsUnlicensed)
                {
                    message = StringTable.Get(2125);
                    TopMostMessageBox.Show(message, _MessageCaption);
                }
                if (Directory.Exists(outputDir))
                {
                    Process.Start(StringTable.Get(2076), outputDir);
                }
            }
            catch
            {
                ResetUi();
            }
        }

        /// <summary>
        /// Worker for mode 6. It follows the same flow as SaveAsEml, but saves each message with
        /// the default MHTML options under the StringTable.Get(2466) extension.
        /// </summary>
        private void SaveAsMhtml()
        {
            try
            {
                ShowProgress(0);
                // Length of the source root, removed together with the next backslash from each
                // path.
                var sourceLength = _SourceFolder.Length;
                for (var i = 0; i < _FilesList.Count; i++)
                {
                    try
                    {
                        if (_StopSave)
                        {
                            break;
                        }
                        var baseName = string.Empty;
                        var index = _FilesList[i].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                        if (index != -1)
                        {
                            baseName = _FilesList[i].ToString().Substring(index + 1);
                            index = baseName.LastIndexOf('.');
                            if (index != -1)
                            {
                                baseName = baseName.Substring(0, index);
                            }
                        }
                        var targetDir = string.Empty;
                        index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar);

                        // Destination plus the source folder's last segment, or the destination
                        // alone when the root has no backslash.
                        if (index != -1)
                        {
                            targetDir = _SourceFolder.Substring(index + 1);
                            try
                            {
                                targetDir = txtFolderName.Text + StringTable.Get(2101) + targetDir;
                                if (!Directory.Exists(targetDir))
                                {
                                    Directory.CreateDirectory(targetDir);
                                }
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            targetDir = txtFolderName.Text;
                        }
                        var relativePath = _FilesList[i].ToString().Substring(sourceLength + 1);
                        // Each directory segment of the relative path is created under targetDir,
                        // as in SaveAsEml.
                        if ((index = _SourceFolder.LastIndexOf(Path.DirectorySeparatorChar)) != -1)
                        {
                            while (index != -1)
                            {
                                index = relativePath.IndexOf(Path.DirectorySeparatorChar);
                                if (index == -1)
                                {
                                    break;
                                }
                                var subDir = relativePath.Substring(0, index);
                                if (!Directory.Exists(targetDir + StringTable.Get(2101) + subDir))
                                {
                                    targetDir = targetDir + StringTable.Get(2101) + subDir;
                                    Directory.CreateDirectory(targetDir);
                                }
                                else
                                {
                                    targetDir = targetDir + StringTable.Get(2101) + subDir;
                                }
                                relativePath = relativePath.Remove(0, index + 1);
                            }
                        }
                        // Unlicensed copies convert only indexes 0 to 24.
                        if (_IsUnlicensed && i >= 25)
                        {
                            break;
                        }
                        try
                        {
                            var displayName = string.Empty;
                            var outputPath = string.Empty;
                            var mailMessage = MailMessage.Load(_FilesList[i].ToString(), new HtmlLoadOptions());
                            // Naming, the collision suffix and the probe follow SaveAsEml with the
                            // MHTML extension.
                            if (_NamingMethod != 0)
                            {
                                displayName = GetDisplayName(mailMessage, i);
                                outputPath = targetDir + StringTable.Get(2101) + displayName + StringTable.Get(2466);
                                if (File.Exists(outputPath))
                                {
                                    outputPath = targetDir + StringTable.Get(2101) + displayName + StringTable.Get(1578) + i.ToString() + StringTable.Get(2466);
                                }
                                try
                                {
                                    using (File.Create(outputPath))
                                    {
                                        File.Create(outputPath).Close();
                                    }
                                }
                                catch
                                {
                                }
                                if (File.Exists(outputPath))
                                {
                                    File.Delete(outputPath);
                                }
                                else
                                {
                                    outputPath = targetDir + StringTable.Get(2113) + i + StringTable.Get(2466);
                                }
                            }
                            else
                            {
                                outputPath = targetDir + StringTable.Get(2101) + baseName + StringTable.Get(2466);
                                if (File.Exists(outputPath))
                                {
                                    outputPath = targetDir + StringTable.Get(2101) + baseName + StringTable.Get(1578) + i.ToString() + StringTable.Get(2466);
                                }
                            }
                            mailMessage.IsDraft = false;
                            // Saved with the library's default MHTML options.
                            mailMessage.Save(outputPath, SaveOptions.DefaultMhtml);
                        }
                        catch
                        {
                        }
                        ShowProgress(i + 1);
                    }
                    catch { }
                }
                string message = _StopSave ? StringTable.Get(1701) : StringTable.Get(1740);
                message = message + StringTable.Get(1809) + txtFolderName.Text.Trim();
                string outputDir = txtFolderName.Text;
                ResetUi();
                TopMostMessageBox.Show(message, _MessageCaption);
                if (_IsUnlicensed)
                {
                    message = StringTable.Get(2125);
                    TopMostMessageBox.Show(message, _MessageCaption);
                }
                if (Directory.Exists(outputDir))
                {
                    Process.Start(StringTable.Get(2076), outputDir);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates, places and wires the controls. The eight cmbSaveType entries give indexes 0 to
        /// 7 that become _Mode, and the eleven cmbNames entries give indexes 0 to 10 that become
        /// _NamingMethod, so their order must match ConvertBtn_Click's dispatch and
        /// GetDisplayName's switch. txtLoc, txtFolderName, dgException and ReportBtn are hidden and
        /// only hold state; openFileDialog4 allows multiple selection.
        /// </summary>
        private void InitializeComponent()
        {
            var componentResourceManager = new ComponentResourceManager(typeof(frmMainControl));
            openFileDialog1 = new OpenFileDialog();
            saveFileDialog1 = new SaveFileDialog();
            Rdtfilter = new RadioButton();
            txtLoc = new TextBox();
            label3 = new Label();
            label4 = new Label();
            ReportBtn = new Button();
            fbd = new FolderBrowserDialog();
            LblSubCount = new Label();
            prgProgress = new ProgressBar();
            openFileDialog4 = new OpenFileDialog();
            lblSaveCount = new Label();
            lblPleaseWait = new Label();
            dgException = new DataGridView();
            groupBox1 = new GroupBox();
            BrowseSource = new PictureBox();
            WebsiteBtn = new PictureBox();
            AboutBtn = new PictureBox();
            ExitBtn = new PictureBox();
            FacebookBtn = new PictureBox();
            ConvertBtn = new PictureBox();
            StopBtn = new Button();
            SaveBtn = new Button();
            cmbNames = new ComboBox();
            btnSaveCancel = new Button();
            cmbSaveType = new ComboBox();
            SelectFilesBtn = new PictureBox();
            txtFolderName = new TextBox();
            panel1 = new Panel();
            label2 = new Label();
            label5 = new Label();
            ((ISupportInitialize)dgException).BeginInit();
            ((ISupportInitialize)BrowseSource).BeginInit();
            ((ISupportInitialize)WebsiteBtn).BeginInit();
            ((ISupportInitialize)AboutBtn).BeginInit();
            ((ISupportInitialize)ExitBtn).BeginInit();
            ((ISupportInitialize)FacebookBtn).BeginInit();
            ((ISupportInitialize)ConvertBtn).BeginInit();
            ((ISupportInitialize)SelectFilesBtn).BeginInit();
            panel1.SuspendLayout();
            SuspendLayout();
            openFileDialog1.FileName = StringTable.Get(2475);
            saveFileDialog1.Filter = StringTable.Get(2506);
            saveFileDialog1.FileOk += saveFileDialog1_FileOk;
            Rdtfilter.Location = new System.Drawing.Point(0, 0);
            Rdtfilter.Name = StringTable.Get(2537);
            Rdtfilter.Size = new Size(104, 24);
            Rdtfilter.TabIndex = 0;
            txtLoc.BackColor = System.Drawing.Color.White;
            txtLoc.Location = new System.Drawing.Point(192, 76);
            txtLoc.Name = StringTable.Get(2558);
            txtLoc.ReadOnly = true;
            txtLoc.Size = new Size(184, 22);
            txtLoc.TabIndex = 43;
            txtLoc.Visible = false;
            label3.AutoSize = true;
            label3.BackColor = System.Drawing.Color.Transparent;
            label3.Font = new System.Drawing.Font(StringTable.Get(510), 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label3.Location = new System.Drawing.Point(281, 114);
            label3.Name = StringTable.Get(2577);
            label3.Size = new Size(0, 20);
            label3.TabIndex = 48;
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font(StringTable.Get(2594), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            label4.Location = new System.Drawing.Point(16, 652);
            label4.Name = StringTable.Get(2605);
            label4.Size = new Size(0, 18);
            label4.TabIndex = 47;
            ReportBtn.Location = new System.Drawing.Point(0, 0);
            ReportBtn.Name = StringTable.Get(2624);
            ReportBtn.Size = new Size(75, 23);
            ReportBtn.TabIndex = 75;
            ReportBtn.Visible = false;
            LblSubCount.AutoSize = true;
            LblSubCount.Font = new System.Drawing.Font(StringTable.Get(2645), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            LblSubCount.Location = new System.Drawing.Point(413, 652);
            LblSubCount.Name = StringTable.Get(2670);
            LblSubCount.Size = new Size(0, 20);
            LblSubCount.TabIndex = 57;
            prgProgress.BackColor = System.Drawing.Color.Red;
            prgProgress.ForeColor = System.Drawing.Color.Red;
            prgProgress.Location = new System.Drawing.Point(24, 364);
            prgProgress.Name = StringTable.Get(2697);
            prgProgress.Size = new Size(446, 9);
            prgProgress.Step = 1;
            prgProgress.TabIndex = 59;
            prgProgress.Visible = false;
            openFileDialog4.Filter = StringTable.Get(2734);
            openFileDialog4.Multiselect = true;
            lblSaveCount.AutoSize = true;
            lblSaveCount.BackColor = System.Drawing.Color.Transparent;
            lblSaveCount.Font = new System.Drawing.Font(StringTable.Get(510), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblSaveCount.ForeColor = System.Drawing.Color.Black;
            lblSaveCount.Location = new System.Drawing.Point(367, 83);
            lblSaveCount.Name = StringTable.Get(2799);
            lblSaveCount.Size = new Size(122, 17);
            lblSaveCount.TabIndex = 66;
            lblSaveCount.Text = StringTable.Get(2824);
            lblSaveCount.Visible = false;
            lblPleaseWait.AutoSize = true;
            lblPleaseWait.BackColor = System.Drawing.Color.Transparent;
            lblPleaseWait.Font = new System.Drawing.Font(StringTable.Get(510), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblPleaseWait.ForeColor = System.Drawing.Color.Black;
            lblPleaseWait.Location = new System.Drawing.Point(21, 343);
            lblPleaseWait.Name = StringTable.Get(2855);
            lblPleaseWait.Size = new Size(275, 17);
            lblPleaseWait.TabIndex = 67;
            lblPleaseWait.Text = StringTable.Get(2894);
            lblPleaseWait.Visible = false;
            dgException.AllowUserToAddRows = false;
            dgException.BackgroundColor = System.Drawing.Color.FromArgb(224, 224, 224);
            dgException.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgException.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgException.Location = new System.Drawing.Point(12, 86);
            dgException.Name = StringTable.Get(2967);
            dgException.ReadOnly = true;
            dgException.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dgException.RowHeadersVisible = false;
            dgException.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font(StringTable.Get(510), 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            dgException.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.Green;
            dgException.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgException.Size = new Size(216, 10);
            dgException.TabIndex = 49;
            dgException.Visible = false;
            groupBox1.BackColor = System.Drawing.Color.Transparent;
            groupBox1.FlatStyle = FlatStyle.Popup;
            groupBox1.Font = new System.Drawing.Font(StringTable.Get(510), 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            groupBox1.Location = new System.Drawing.Point(569, 361);
            groupBox1.Name = StringTable.Get(3000);
            groupBox1.Size = new Size(22, 13);
            groupBox1.TabIndex = 63;
            groupBox1.TabStop = false;
            groupBox1.Text = StringTable.Get(3021);
            groupBox1.Visible = false;
            BrowseSource.BackColor = System.Drawing.Color.Transparent;
            BrowseSource.Cursor = Cursors.Hand;
            BrowseSource.Location = new System.Drawing.Point(256, 166);
            BrowseSource.Name = StringTable.Get(3060);
            BrowseSource.Size = new Size(149, 36);
            BrowseSource.TabIndex = 68;
            BrowseSource.TabStop = false;
            BrowseSource.Click += BrowseSource_Click;
            WebsiteBtn.BackColor = System.Drawing.Color.Transparent;
            WebsiteBtn.Cursor = Cursors.Hand;
            WebsiteBtn.Location = new System.Drawing.Point(193, 420);
            WebsiteBtn.Name = StringTable.Get(3093);
            WebsiteBtn.Size = new Size(105, 29);
            WebsiteBtn.TabIndex = 70;
            WebsiteBtn.TabStop = false;
            WebsiteBtn.Click += WebsiteBtn_Click;
            AboutBtn.BackColor = System.Drawing.Color.Transparent;
            AboutBtn.Cursor = Cursors.Hand;
            AboutBtn.Location = new System.Drawing.Point(75, 417);
            AboutBtn.Name = StringTable.Get(3126);
            AboutBtn.Size = new Size(101, 29);
            AboutBtn.TabIndex = 71;
            AboutBtn.TabStop = false;
            AboutBtn.Click += AboutBtn_Click;
            ExitBtn.BackColor = System.Drawing.Color.Transparent;
            ExitBtn.Cursor = Cursors.Hand;
            ExitBtn.Location = new System.Drawing.Point(540, 418);
            ExitBtn.Name = StringTable.Get(3161);
            ExitBtn.Size = new Size(101, 30);
            ExitBtn.TabIndex = 72;
            ExitBtn.TabStop = false;
            ExitBtn.Click += ExitBtn_Click;
            FacebookBtn.BackColor = System.Drawing.Color.Transparent;
            FacebookBtn.Cursor = Cursors.Hand;
            FacebookBtn.Location = new System.Drawing.Point(36, 420);
            FacebookBtn.Name = StringTable.Get(3190);
            FacebookBtn.Size = new Size(22, 22);
            FacebookBtn.TabIndex = 73;
            FacebookBtn.TabStop = false;
            FacebookBtn.Click += FacebookBtn_Click;
            ConvertBtn.BackColor = System.Drawing.Color.Transparent;
            ConvertBtn.Cursor = Cursors.Hand;
            ConvertBtn.Location = new System.Drawing.Point(534, 343);
            ConvertBtn.Name = StringTable.Get(3219);
            ConvertBtn.Size = new Size(108, 36);
            ConvertBtn.TabIndex = 74;
            ConvertBtn.TabStop = false;
            ConvertBtn.Click += ConvertBtn_Click;
            StopBtn.BackColor = System.Drawing.Color.RoyalBlue;
            StopBtn.Cursor = Cursors.Hand;
            StopBtn.FlatStyle = FlatStyle.Flat;
            StopBtn.Font = new System.Drawing.Font(StringTable.Get(510), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            StopBtn.ForeColor = System.Drawing.Color.White;
            StopBtn.ImageAlign = ContentAlignment.MiddleLeft;
            StopBtn.Location = new System.Drawing.Point(310, 414);
            StopBtn.Margin = new Padding(4);
            StopBtn.Name = StringTable.Get(3252);
            StopBtn.Size = new Size(101, 34);
            StopBtn.TabIndex = 77;
            StopBtn.Text = StringTable.Get(3281);
            StopBtn.UseVisualStyleBackColor = false;
            StopBtn.Click += StopBtn_Click;
            SaveBtn.BackColor = System.Drawing.Color.White;
            SaveBtn.BackgroundImageLayout = ImageLayout.None;
            SaveBtn.Enabled = false;
            SaveBtn.FlatAppearance.BorderSize = 0;
            SaveBtn.FlatStyle = FlatStyle.Flat;
            SaveBtn.ForeColor = System.Drawing.Color.White;
            SaveBtn.Location = new System.Drawing.Point(192, 413);
            SaveBtn.Margin = new Padding(4);
            SaveBtn.Name = StringTable.Get(427);
            SaveBtn.Size = new Size(109, 38);
            SaveBtn.TabIndex = 78;
            SaveBtn.UseVisualStyleBackColor = false;
            cmbNames.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbNames.Font = new System.Drawing.Font(StringTable.Get(510), 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            cmbNames.FormattingEnabled = true;
            cmbNames.Items.AddRange(new object[]
            {
                StringTable.Get(3298),
                StringTable.Get(3335),
                StringTable.Get(3390),
                StringTable.Get(3459),
                StringTable.Get(3528),
                StringTable.Get(3597),
                StringTable.Get(3684),
                StringTable.Get(3729),
                StringTable.Get(3786),
                StringTable.Get(3855),
                StringTable.Get(3924)
            });
            cmbNames.Location = new System.Drawing.Point(283, 278);
            cmbNames.Name = StringTable.Get(3953);
            cmbNames.Size = new Size(360, 25);
            cmbNames.TabIndex = 84;
            cmbNames.SelectedIndexChanged += cmbNames_SelectedIndexChanged;
            btnSaveCancel.BackColor = System.Drawing.Color.RoyalBlue;
            btnSaveCancel.FlatAppearance.BorderColor = System.Drawing.Color.RoyalBlue;
            btnSaveCancel.FlatAppearance.BorderSize = 0;
            btnSaveCancel.FlatStyle = FlatStyle.Flat;
            btnSaveCancel.Font = new System.Drawing.Font(StringTable.Get(510), 11.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnSaveCancel.ForeColor = System.Drawing.Color.White;
            btnSaveCancel.Location = new System.Drawing.Point(533, 343);
            btnSaveCancel.Name = StringTable.Get(449);
            btnSaveCancel.Size = new Size(110, 36);
            btnSaveCancel.TabIndex = 85;
            btnSaveCancel.Text = StringTable.Get(3990);
            btnSaveCancel.UseVisualStyleBackColor = false;
            btnSaveCancel.Visible = false;
            btnSaveCancel.Click += btnSaveCancel_Click;
            cmbSaveType.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbSaveType.Font = new System.Drawing.Font(StringTable.Get(510), 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            cmbSaveType.FormattingEnabled = true;
            cmbSaveType.Items.AddRange(new object[]
            {
                StringTable.Get(3999),
                StringTable.Get(4006),
                StringTable.Get(4013),
                StringTable.Get(4020),
                StringTable.Get(4029),
                StringTable.Get(4036),
                StringTable.Get(4045),
                StringTable.Get(4052)
            });
            cmbSaveType.Location = new System.Drawing.Point(283, 227);
            cmbSaveType.Name = StringTable.Get(4059);
            cmbSaveType.Size = new Size(122, 26);
            cmbSaveType.TabIndex = 86;
            cmbSaveType.SelectedIndexChanged += cmdSaveType_SelectedIndexChanged;
            SelectFilesBtn.BackColor = System.Drawing.Color.Transparent;
            SelectFilesBtn.Cursor = Cursors.Hand;
            SelectFilesBtn.Location = new System.Drawing.Point(82, 166);
            SelectFilesBtn.Name = StringTable.Get(4096);
            SelectFilesBtn.Size = new Size(136, 36);
            SelectFilesBtn.TabIndex = 87;
            SelectFilesBtn.TabStop = false;
            SelectFilesBtn.Click += SelectFilesBtn_Click;
            txtFolderName.BackColor = System.Drawing.Color.White;
            txtFolderName.Enabled = false;
            txtFolderName.Location = new System.Drawing.Point(603, 198);
            txtFolderName.Name = StringTable.Get(4127);
            txtFolderName.ReadOnly = true;
            txtFolderName.Size = new Size(34, 22);
            txtFolderName.TabIndex = 12;
            txtFolderName.Visible = false;
            panel1.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
            panel1.AutoSize = true;
            panel1.BackColor = System.Drawing.Color.FromArgb(56, 79, 117);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(label5);
            panel1.Location = new System.Drawing.Point(-89, -2);
            panel1.Margin = new Padding(4);
            panel1.Name = StringTable.Get(4142);
            panel1.Size = new Size(817, 104);
            panel1.TabIndex = 88;
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font(StringTable.Get(510), 9.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            label2.ForeColor = System.Drawing.Color.White;
            label2.Location = new System.Drawing.Point(95, 60);
            label2.Margin = new Padding(4, 0, 4, 0);
            label2.Name = StringTable.Get(4155);
            label2.Size = new Size(546, 20);
            label2.TabIndex = 1;
            label2.Text = StringTable.Get(4170);
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font(StringTable.Get(510), 20.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            label5.ForeColor = System.Drawing.Color.White;
            label5.Location = new System.Drawing.Point(89, 19);
            label5.Margin = new Padding(4, 0, 4, 0);
            label5.Name = StringTable.Get(4293);
            label5.Size = new Size(618, 41);
            label5.TabIndex = 0;
            label5.Text = StringTable.Get(123);
            AutoScaleMode = AutoScaleMode.None;
            BackColor = System.Drawing.SystemColors.ButtonHighlight;
            BackgroundImage = (Image)componentResourceManager.GetObject(StringTable.Get(4308));
            BackgroundImageLayout = ImageLayout.None;
            ClientSize = new Size(668, 470);
            Controls.Add(panel1);
            Controls.Add(SelectFilesBtn);
            Controls.Add(cmbSaveType);
            Controls.Add(btnSaveCancel);
            Controls.Add(cmbNames);
            Controls.Add(SaveBtn);
            Controls.Add(StopBtn);
            Controls.Add(ConvertBtn);
            Controls.Add(FacebookBtn);
            Controls.Add(ExitBtn);
            Controls.Add(AboutBtn);
            Controls.Add(WebsiteBtn);
            Controls.Add(BrowseSource);
            Controls.Add(dgException);
            Controls.Add(txtFolderName);
            Controls.Add(lblPleaseWait);
            Controls.Add(lblSaveCount);
            Controls.Add(groupBox1);
            Controls.Add(prgProgress);
            Controls.Add(LblSubCount);
            Controls.Add(txtLoc);
            Controls.Add(label3);
            Controls.Add(label4);
            Controls.Add(ReportBtn);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)componentResourceManager.GetObject(StringTable.Get(653));
            MaximizeBox = false;
            MinimumSize = new Size(674, 505);
            Name = StringTable.Get(4351);
            RightToLeft = RightToLeft.No;
            StartPosition = FormStartPosition.CenterScreen;
            Text = StringTable.Get(123);
            Load += frmMainControl_Load;
            ((ISupportInitialize)dgException).EndInit();
            ((ISupportInitialize)BrowseSource).EndInit();
            ((ISupportInitialize)WebsiteBtn).EndInit();
            ((ISupportInitialize)AboutBtn).EndInit();
            ((ISupportInitialize)ExitBtn).EndInit();
            ((ISupportInitialize)FacebookBtn).EndInit();
            ((ISupportInitialize)ConvertBtn).EndInit();
            ((ISupportInitialize)SelectFilesBtn).EndInit();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Shows progress for count items handled. On the UI thread it sets the count label, shows
        /// the bar and status label, and moves the bar when count is above zero. Off the UI thread
        /// it passes the call to Invoke, which runs the whole method on the UI thread.
        /// </summary>
        private void ShowProgress(int count)
        {
            try
            {
                if (!LblSubCount.InvokeRequired)
                {
                    LblSubCount.Text = StringTable.Get(4380) + count;
                    prgProgress.Visible = true;
                    lblPleaseWait.Visible = true;
                    if (count > 0)
                    {
                        // The value has to stay within the bar's range; Maximum is the file count
                        // set at selection, and workers never report more than that count.
                        prgProgress.Value = count;
                    }
                }
                else if (InvokeRequired)
                {
                    // Invoke blocks the worker until the UI thread has run the call.
                    Invoke(new ProgressInvoker(ShowProgress), count);
                    return;
                }
                // The status text is chosen from count: 0 and 1 have fixed texts, -2 leaves the
                // label unchanged, and any other count shows the number followed by the
                // StringTable.Get(4517) suffix, so 37 gives "37" plus that suffix.
                if (count == 0)
                {
                    lblPleaseWait.Visible = true;
                    lblPleaseWait.Text = StringTable.Get(4431);
                }
                else if (count == 1)
                {
                    lblPleaseWait.Visible = true;
                    lblPleaseWait.Text = StringTable.Get(4484);
                }
                else if (count != -2)
                {
                    lblPleaseWait.Visible = true;
                    lblPleaseWait.Text = count + StringTable.Get(4517);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies one base64-stored license text to Aspose.Email and then to Aspose.Words. Each
        /// call has its own try, so a failure in one does not block the other, and failures show no
        /// message.
        /// </summary>
        private void VerifiedLicenses()
        {
            try
            {
                var bytes = Convert.FromBase64String(StringTable.Get(4550));
                var licenseText = Encoding.UTF8.GetString(bytes);
                MemoryStream licenseStream = new MemoryStream(Encoding.UTF8.GetBytes(licenseText));
                new Aspose.Email.License().SetLicense(licenseStream);
            }
            catch { }
            try
            {
                var bytes = Convert.FromBase64String(StringTable.Get(4550));
                var licenseText = Encoding.UTF8.GetString(bytes);
                MemoryStream licenseStream = new MemoryStream(Encoding.UTF8.GetBytes(licenseText));
                new Aspose.Words.License().SetLicense(licenseStream);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// XORs every byte with iValue and returns a new array of the same length. Applying it
        /// twice with the same value restores the input: 0x41 XOR 10 gives 0x4B, and 0x4B XOR 10
        /// gives 0x41. A value outside 0 to 255 can produce a result that makes Convert.ToByte
        /// throw OverflowException.
        /// </summary>
        public byte[] GetBytes(byte[] szData, int iValue)
        {
            byte[] array = new byte[szData.Length];
            for (var i = 0; i < szData.Length; i++)
            {
                array[i] = Convert.ToByte(szData[i] ^ iValue);
            }
            return array;
        }

        /// <summary>
        /// Returns the form to its idle state after a run and moves itself onto the UI thread when
        /// called from a worker. It clears the file lists and grid, empties the source and
        /// destination boxes and hides progress. It also resets ReportBtn's text so the cancel
        /// handlers stop treating a run as active, clears _StopSave and re-enables the controls a
        /// run disabled.
        /// </summary>
        private void ResetUi()
        {
            try
            {
                if (!InvokeRequired)
                {
                    _Exceptions.Clear();
                    _ExceptionFiles.Clear();
                    label3.Focus();
                    _FilesList.Clear();
                    txtLoc.Text = string.Empty;
                    txtFolderName.Text = string.Empty;
                    SetDataGridViewHeaders();
                    lblSaveCount.Visible = false;
                    prgProgress.Visible = false;
                    lblPleaseWait.Visible = false;
                    label4.Text = string.Empty;
                    label3.Text = string.Empty;
                    LblSubCount.Text = string.Empty;
                    ReportBtn.Text = StringTable.Get(7232);
                    _StopSave = false;
                    // Naming patterns apply only to per-file outputs, so the list stays disabled
                    // for PST (0) and MBOX (5).
                    if (_Mode == 0 || _Mode == 5)
                    {
                        cmbNames.Enabled = false;
                    }
                    else
                    {
                        cmbNames.Enabled = true;
                    }
                    cmbSaveType.Enabled = true;
                    btnSaveCancel.Visible = false;
                    BrowseSource.Enabled = true;
                }
                else
                {
                    Invoke(new ResetUiHandler(ResetUi), new object[0]);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// On Yes the process is killed outright, which also ends any worker in the middle of a
        /// file; on No the close is cancelled.
        /// </summary>
        private void FormClosingHandler(object sender, FormClosingEventArgs e)
        {
            if (MessageBox.Show(StringTable.Get(7268), _MessageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Process.GetCurrentProcess().Kill();
                return;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Picks the source folder and lists every match of the StringTable.Get(1177) pattern in it
        /// and all its subfolders, keeping only names whose lower-case form ends with one of two
        /// suffixes. It sets _SourceFolder so workers can mirror the subfolders, but adds no grid
        /// rows.
        /// </summary>
        private void BrowseSource_Click(object sender, EventArgs e)
        {
            try
            {
                FolderSelect.FolderSelectDialog folderSelectDialog = new FolderSelect.FolderSelectDialog();
                if (folderSelectDialog.ShowDialog())
                {
                    txtFolderName.Enabled = true;
                    txtLoc.Text = folderSelectDialog.FileName;
                    // The full folder path, which workers strip along with one backslash from each
                    // file path.
                    _SourceFolder = folderSelectDialog.FileName;
                    _FilesList.Clear();
                    foreach (string file in Directory.GetFiles(txtLoc.Text.Trim(), StringTable.Get(1177), SearchOption.AllDirectories))
                    {
                        if (!file.ToLower().EndsWith(StringTable.Get(7309)) && !file.ToLower().EndsWith(StringTable.Get(7320)))
                        {
                            // Files ending with neither suffix are skipped; lowering the name
                            // first makes the comparison case-insensitive.
                            continue;
                        }
                        _FilesList.Add(file);
                    }
                    if (_FilesList.Count != 0)
                    {
                        label3.Text = _FilesList.Count + StringTable.Get(1202);
                    }
                    else
                    {
                        label3.Text = _FilesList.Count + StringTable.Get(1202);
                    }
                    dgException.DataSource = null;
                    dgException.DataSource = _Exceptions;
                    // The bar's maximum equals the file count, matching the one-step-per-file
                    // progress reports.
                    prgProgress.Maximum = _FilesList.Count;
                }
                else
                {
                    // Cancelling the dialog disables the destination box but keeps any earlier
                    // file list.
                    txtFolderName.Enabled = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Asks the same question as closing the window; Yes kills the process.
        /// </summary>
        private void ExitBtn_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(StringTable.Get(7268), _MessageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Shows the About dialog modally.
        /// </summary>
        private void AboutBtn_Click(object sender, EventArgs e) => new About().ShowDialog();

        /// <summary>
        /// Both link buttons open the same StringTable.Get(7329) target through the shell.
        /// </summary>
        private void WebsiteBtn_Click(object sender, EventArgs e)
        {
            Process.Start(StringTable.Get(7329));
        }

        private void FacebookBtn_Click(object sender, EventArgs e)
        {
            Process.Start(StringTable.Get(7329));
        }

        /// <summary>
        /// Starts a conversion, or acts as the cancel button while a run is active. It checks that
        /// there are files and asks for a PST file in mode 0 or a folder otherwise, creating a
        /// timestamped subfolder for folder output. It then locks the source, naming and format
        /// controls and starts the worker for _Mode on a new thread.
        /// </summary>
        private void ConvertBtn_Click(object sender, EventArgs e)
        {
            try
            {
                // ReportBtn's text equals StringTable.Get(3990) only while a run is active.
                if (ReportBtn.Text == StringTable.Get(3990))
                {
                    if (_Thread != null)
                    {
                        // The worker is suspended while the question is open so it does not move
                        // on to more items; answering No resumes it unchanged.
                        _Thread.Suspend();
                    }
                    if (MessageBox.Show(StringTable.Get(7414), _MessageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        _StopSave = true;
                    }
                    else
                    {
                        _StopSave = false;
                    }
                    if (_Thread != null)
                    {
                        _Thread.Resume();
                    }
                    return;
                }
                // An empty file list stops here with a warning.
                if (_FilesList.Count == 0)
                {
                    MessageBox.Show(StringTable.Get(7477), _MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                string pstName;
                string timeStamp;
                if (_Mode != 0)
                {
                    txtFolderName.Text = string.Empty;
                    fbd.SelectedPath = string.Empty;
                    if (fbd.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    // Output goes to a new subfolder of the chosen folder, named from the chosen
                    // path, the StringTable.Get(7565) separator and the current time formatted by
                    // StringTable.Get(7532), so runs whose time text differs get separate folders.
                    timeStamp = DateTime.Now.ToString(StringTable.Get(7532));
                    string selectedPath = fbd.SelectedPath;
                    selectedPath = selectedPath + StringTable.Get(7565) + timeStamp;
                    Directory.CreateDirectory(selectedPath);
                    txtFolderName.Text = selectedPath;
                    _SaveDestination = StringTable.Get(7590);
                }
                else
                {
                    _PstDisplayName = string.Empty;
                    txtFolderName.Text = string.Empty;
                    timeStamp = DateTime.Now.ToString(StringTable.Get(7532));
                    // The PST's default file name and its display name both come from
                    // StringTable.Get(7607) plus the same timestamp.
                    pstName = StringTable.Get(7607) + timeStamp;
                    saveFileDialog1.FileName = pstName;
                    _PstDisplayName = pstName;
                    if (saveFileDialog1.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    txtFolderName.Text = saveFileDialog1.FileName;
                    _SaveDestination = StringTable.Get(7630);
                }
                // A destination that is still empty after the dialogs ends with a warning and
                // starts no thread.
                if (txtFolderName.Text.Trim() != string.Empty)
                {
                    if (_SaveDestination == StringTable.Get(7590))
                    {
                        // Modes 2 and 3 share SaveAsEml, which checks _Mode itself to add the extra
                        // suffix.
                        if (_Mode == 2 || _Mode == 3)
                        {
                            _Thread = new Thread(SaveAsEml);
                        }
                        else if (_Mode == 1)
                        {
                            _Thread = new Thread(SaveAsMsg);
                        }
                        else if (_Mode == 4)
                        {
                            _Thread = new Thread(SaveAsPdf);
                        }
                        else if (_Mode == 5)
                        {
                            _Thread = new Thread(SaveAsMbox);
                        }
                        else if (_Mode == 6)
                        {
                            _Thread = new Thread(SaveAsMhtml);
                        }
                        else if (_Mode == 7)
                        {
                            _Thread = new Thread(SaveAsDoc);
                        }
                        // Controls are locked and ReportBtn is marked before Start, so a click
                        // during the run is treated as a cancel.
                        if (_Thread != null)
                        {
                            ReportBtn.Text = StringTable.Get(3990);
                            btnSaveCancel.Visible = true;
                            BrowseSource.Enabled = false;
                            cmbNames.Enabled = false;
                            cmbSaveType.Enabled = false;
                        }
                        _Thread.Start();
                    }
                    else if (_SaveDestination == StringTable.Get(7630))
                    {
                        _Thread = new Thread(SaveAsPst);
                        if (_Thread != null)
                        {
                            ReportBtn.Text = StringTable.Get(3990);
                            btnSaveCancel.Visible = true;
                            BrowseSource.Enabled = false;
                            cmbNames.Enabled = false;
                            cmbSaveType.Enabled = false;
                        }
                        _Thread.Start();
                    }
                }
                else
                {
                    MessageBox.Show(StringTable.Get(7643), _MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Runs the external program at the StringTable.Get(7696) path, if it exists, with the
        /// registry key name as its argument. It waits for the program to exit and then re-reads
        /// the license state, which also resets the mode and naming selections.
        /// </summary>
        private void StopBtn_Click(object sender, EventArgs e)
        {
            if (File.Exists(StringTable.Get(7696)))
            {
                Process.Start(StringTable.Get(7696), _RegistryKeyName).WaitForExit();
                CheckLicense();
            }
        }

        /// <summary>
        /// The visible cancel button: it uses the same suspend, ask and resume steps as
        /// ConvertBtn_Click during a run. Yes sets _StopSave, so the worker ends after its current
        /// item and reports a stopped run.
        /// </summary>
        private void btnSaveCancel_Click(object sender, EventArgs e)
        {
            if (ReportBtn.Text == StringTable.Get(3990))
            {
                if (_Thread != null)
                {
                    _Thread.Suspend();
                }
                if (MessageBox.Show(StringTable.Get(7414), _MessageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    _StopSave = true;
                }
                else
                {
                    _StopSave = false;
                }
                if (_Thread != null)
                {
                    _Thread.Resume();
                }
            }
        }

        /// <summary>
        /// The selected index is the pattern number that GetDisplayName switches on.
        /// </summary>
        private void cmbNames_SelectedIndexChanged(object sender, EventArgs e) => _NamingMethod = cmbNames.SelectedIndex;

        /// <summary>
        /// Changing the format clears the chosen destination and enables naming patterns only for
        /// formats that write one file per item.
        /// </summary>
        private void cmdSaveType_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtFolderName.Text = string.Empty;
            _Mode = cmbSaveType.SelectedIndex;
            if (_Mode != 0 && _Mode != 5)
            {
                cmbNames.Enabled = true;
                return;
            }
            cmbNames.Enabled = false;
        }

        /// <summary>
        /// Adds the selected files through LoadData's list branch and takes the first file's folder
        /// as _SourceFolder. When all files share that folder, each relative path is just the file
        /// name, so outputs land directly in the folder named after it.
        /// </summary>
        private void SelectFilesBtn_Click(object sender, EventArgs e)
        {
            try
            {
                if (openFileDialog4.ShowDialog() == DialogResult.OK)
                {
                    LoadData(StringTable.Get(1168), openFileDialog4.FileNames);
                    // An OK result means at least one file was chosen, so index 0 exists.
                    var index = _FilesList[0].ToString().LastIndexOf(Path.DirectorySeparatorChar);
                    if (index != -1)
                    {
                        // If the first path has no backslash, _SourceFolder keeps its previous
                        // value.
                        _SourceFolder = _FilesList[0].ToString().Substring(0, index);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Signature used to run ResetUi on the UI thread through Invoke.
        /// </summary>
        private delegate void ResetUiHandler();

        /// <summary>
        /// Signature used to run ShowProgress with its count on the UI thread through Invoke.
        /// </summary>
        private delegate void ProgressInvoker(int count);
    }
}
