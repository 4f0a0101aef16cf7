using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

// Runs the built ShortcutTool.exe under mono, as a user does, on files in a temp folder.
public class ProgramTests
{
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    private static void Run(string action, string arg1, string arg2)
    {
        string exe = Path.Combine(AppContext.BaseDirectory, "../../../../src/bin/Debug/net48/ShortcutTool.exe");
        using (var process = Process.Start("mono", new[] { exe, action, arg1, arg2 }))
        {
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }
    }

    private string MakeFile(string name, string text)
    {
        string path = Path.Combine(dir, name);
        File.WriteAllText(path, text);
        return path;
    }

    // A Unicode shell link with a name and an icon location, and an empty extra data block.
    private static byte[] Link(string icon)
    {
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        writer.Write(0x4C);
        writer.Write(new byte[16]);
        writer.Write(0x4 | 0x40 | 0x80);
        writer.Write(new byte[0x34]);
        foreach (string text in new[] { "My link", icon })
        {
            writer.Write((ushort)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
        }
        writer.Write(0);
        return stream.ToArray();
    }

    [Fact]
    public void SetIconReplacesTheIconLocation()
    {
        string link = Path.Combine(dir, "a.lnk");
        File.WriteAllBytes(link, Link("old.ico"));
        string icon = MakeFile("new.ico", "icon");
        Run("SET_ICON", link, icon);
        Assert.Equal(Link(icon), File.ReadAllBytes(link));
    }

    [Fact]
    public void SetIconWithAMissingIconLeavesTheLink()
    {
        string link = Path.Combine(dir, "a.lnk");
        File.WriteAllBytes(link, Link("old.ico"));
        Run("SET_ICON", link, Path.Combine(dir, "missing.ico"));
        Assert.Equal(Link("old.ico"), File.ReadAllBytes(link));
    }

    [Theory]
    [InlineData("COPY_FILE", true)]
    [InlineData("MOVE_FILE", false)]
    public void CopyAndMoveOverwriteTheDestination(string action, bool sourceStays)
    {
        string source = MakeFile("source", "new"), dest = MakeFile("dest", "old");
        Run(action, source, dest);
        Run(action, dest, dest);
        Assert.Equal("new", File.ReadAllText(dest));
        Assert.Equal(sourceStays, File.Exists(source));
    }

    [Fact]
    public void DeleteRemovesAFileAndAnEmptyFolder()
    {
        string file = MakeFile("file", "text");
        string folder = Directory.CreateDirectory(Path.Combine(dir, "folder")).FullName;
        Run("DELETE", "DIR", dir);
        Run("DELETE", "FILE", file);
        Run("DELETE", "DIR", folder);
        Assert.False(File.Exists(file));
        Assert.False(Directory.Exists(folder));
    }
}
