using System;
using System.IO;
using System.Windows.Forms;

namespace ShortcutTool
{
    class Program
    {
        private enum Actions
        {
            UNKNOWN = -1,
            SET_ICON = 0,
            COPY_FILE,
            MOVE_FILE,
            DELETE
        }

        static void Main(string[] args)
        {
            // Every action takes exactly three arguments, even though the message names only
            // SET_ICON.
            if (args.Length != 3)
            {
                MessageBox.Show("Wrong parameters. Arg 0: Action (SET_ICON), Arg 1: Shortcut path, Arg 2: Icon path",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            Actions action = Actions.UNKNOWN;
            if (Enum.IsDefined(typeof(Actions), args[0].ToUpperInvariant()))
            {
                action = (Actions)Enum.Parse(typeof(Actions), args[0], true);
            }

            if (action == Actions.SET_ICON)
            {
                string link = args[1];
                string icon = args[2];
                // If either path is missing, nothing happens and no error is shown.
                if (File.Exists(link) && File.Exists(icon))
                {
                    IWshRuntimeLibrary.WshShellClass shell = new IWshRuntimeLibrary.WshShellClass();
                    // CreateShortcut loads the existing shortcut, and Save writes it back with the
                    // new icon.
                    IWshRuntimeLibrary.IWshShortcut lnk = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(link);
                    lnk.IconLocation = icon;
                    lnk.Save();
                }
            }
            else if (action == Actions.COPY_FILE || action == Actions.MOVE_FILE)
            {
                string source = args[1];
                string dest = args[2];
                if (File.Exists(source) && Path.GetFullPath(source) != Path.GetFullPath(dest))
                {
                    // File.Copy without overwrite and File.Move both throw when the destination
                    // exists, so any existing file there is removed first.
                    if (File.Exists(dest))
                        File.Delete(dest);
                    if (action == Actions.COPY_FILE)
                        File.Copy(source, dest);
                    else
                        File.Move(source, dest);
                }
            }
            else if (action == Actions.DELETE)
            {
                string type = args[1];
                string target = args[2];
                // The type argument must be exactly "DIR" or "FILE", upper-case.
                if (type == "DIR")
                {
                    // Directory.Delete without the recursive flag throws on a non-empty folder, so
                    // only empty folders are removed.
                    if (Directory.Exists(target) && Directory.GetFileSystemEntries(target).Length == 0)
                        Directory.Delete(target);
                }
                else if (type == "FILE")
                {
                    if (File.Exists(target))
                        File.Delete(target);
                }
                else
                {
                    MessageBox.Show("Unknown action",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else if (action == Actions.UNKNOWN)
            {
                MessageBox.Show("Unknown action",
                    "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
