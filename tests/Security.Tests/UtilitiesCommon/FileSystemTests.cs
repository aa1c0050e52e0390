/*
 * Tests the file system utilities against real files in a TempFolder: DotNetCompressor zips and
 * unzips folders, FileSystemWalker lists and deletes trees, and DirectoryHelper.MoveDirectoryAsync
 * merges one folder into another. Each test writes a small tree, runs one operation and checks the
 * files left on disk. The move tests give the conflict callback a fixed SaveConflictResolution, so
 * each case of a theory covers one way a clash between same-named files is settled.
 */
using System.IO.Compression;
using Microsoft.Extensions.Logging.Abstractions;
using Utilities.Common;
using Utilities.Common.Compression;
using Utilities.Common.FileSystemHelpers;

namespace Security.Tests.UtilitiesCommon;

public class FileSystemTests
{
    [Fact]
    public void Compressor_PacksFolderAndUnpacksIt_LeavingOutExcludedPaths()
    {
        using var temp = new TempFolder();
        var source = temp.Path.Append("src");
        temp.File("src/a.txt", "alpha");
        temp.File("src/sub/b.txt", "beta");
        temp.File("src/logs/skip.txt", "skip");
        var archive = temp.Path.Append("out.zip");
        var compressor = new DotNetCompressor(NullLogger.Instance);

        // The exclusion list holds full paths, so logs is passed through GetFullPath to match the
        // entries being packed.
        compressor.CompressFolder(source, archive, new[] { source.Append("logs").GetFullPath() }, true, CancellationToken.None);
        var progress = new List<int>();
        var target = temp.Path.Append("unpacked");
        // progress collects each value the decompressor reports through its callback.
        compressor.DecompressFolder(archive, target, CancellationToken.None, progress.Add);

        // The archive keeps the source folder's own name, so files land under target/src rather
        // than directly in target.
        Assert.Equal("alpha", File.ReadAllText(target.Append("src", "a.txt")));
        Assert.Equal("beta", File.ReadAllText(target.Append("src", "sub", "b.txt")));
        Assert.False(target.Append("src", "logs").Exists());
        // The last progress value reported is 99.
        Assert.Equal(99, progress.Last());
    }

    [Fact]
    public void Compressor_SkipsEntriesOutsideTarget_AndMakesReadOnlyFilesReadWriteReadRead()
    {
        using var temp = new TempFolder();
        var archivePath = temp.Path.Append("evil.zip");
        using (var zip = archivePath.OpenZipFile(ZipArchiveMode.Create))
        {
            // An entry name starting with ../ would resolve outside the target folder if it were
            // extracted as given.
            using (var writer = new StreamWriter(zip.CreateEntry("../escaped.txt").Open()))
                writer.Write("evil");
            var readOnly = zip.CreateEntry("locked.txt");
            // Shifting by 16 puts the octal mode into the upper half of ExternalAttributes, where
            // zip tools on Unix keep file permissions; the assertion below expects a different
            // mode after extraction.
            readOnly.ExternalAttributes = Convert.ToInt32("100400", 8) << 16;
            using (var writer = new StreamWriter(readOnly.Open()))
                writer.Write("locked");
        }

        var target = temp.Path.Append("target");
        new DotNetCompressor(NullLogger.Instance).DecompressFolder(archivePath, target, CancellationToken.None);

        // Nothing was written beside the target, so the escaping entry was skipped instead of
        // extracted.
        Assert.False(temp.Path.Append("escaped.txt").FileExists());
        // File.GetUnixFileMode is not supported on Windows, so this check only runs on Unix-like
        // systems.
        var mode = File.GetUnixFileMode(target.Append("locked.txt"));
        Assert.Equal(UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.GroupRead | UnixFileMode.OtherRead, mode);
    }

    [Fact]
    public void Walker_ListsRootThenEveryEntryDepthFirst_AndDeletesTree()
    {
        using var temp = new TempFolder();
        temp.File("root/a.txt", "12345");
        temp.File("root/sub/b.txt");
        temp.File("root/sub/deep/c.txt");
        var root = temp.Path.Append("root");

        // The options flags choose which extra fields each item gets; Name, FileSize and Parent
        // are the ones read below.
        var items = FileSystemWalker.EnumerateEntriesEx(root, options: CreateOptions.Name | CreateOptions.FileSize | CreateOptions.Parent).ToList();

        // The first item is the root itself, with a trailing slash and depth 0.
        Assert.Equal(root.GetFullPath().EnsureTrailingSlash().ToString(), items[0].PhysicalPath);
        Assert.Equal(0, items[0].Depth);
        var a = items.Single(i => i.Name == "a.txt");
        // a.txt sits one level down and holds the five bytes of "12345".
        Assert.Equal((1, 5L), (a.Depth, a.FileSize));
        // Parent holds the parent's physical path in the same trailing-slash form as the root
        // item.
        Assert.Equal(items[0].PhysicalPath, a.Parent);
        Assert.Equal(2, items.Single(i => i.Name == "b.txt").Depth);
        Assert.Equal(3, items.Max(i => i.Depth));
        // With depthLimit 1, the entries inside depth-1 folders such as sub still appear at depth
        // 2, but c.txt at depth 3 does not.
        Assert.Equal(2, FileSystemWalker.EnumerateEntriesEx(root, depthLimit: 1).Max(i => i.Depth));

        // With depth 1 and a pattern, only a.txt at the top of the tree matches.
        Assert.Equal(new[] { "a.txt" }, FileSystemWalker.EnumerateEntries(root, "*.txt", 1).Select(Path.GetFileName));
        Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, FileSystemWalker.EnumerateEntries(root, "*.txt").Select(Path.GetFileName).Order());
        // A read-only file is added, so Delete has to remove it as well as the ordinary files.
        File.SetAttributes(temp.File("root/sub/ro.txt"), FileAttributes.ReadOnly);
        FileSystemWalker.Delete(root);
        Assert.False(root.Exists());
    }

    [Fact]
    public void Walker_FirstLevelEntries_AndEmptyFolder()
    {
        using var temp = new TempFolder();
        temp.File("f.txt");
        temp.Path.Append("empty").CreateDirectory();

        var seen = new List<string>();
        // seen is passed by ref as the accumulator. Each callback receives it as parent and
        // returns it. The directory callback fires for empty and the file callback fires for
        // f.txt.
        FileSystemWalker.GetFirstLevelEntriesForNode(ref seen, temp.Path, "node",
            (parent, path, nodePath, name, time) => { parent.Add("dir:" + name); return parent; },
            (parent, path, nodePath, name, time) => { parent.Add("file:" + name); return parent; },
            CancellationToken.None);

        // The callback order isn't fixed, so the names are sorted before comparing.
        Assert.Equal(new[] { "dir:empty", "file:f.txt" }, seen.OrderBy(s => s));
        Assert.True(FileSystemWalker.IsEmptyFolder(temp.Path.Append("empty")));
        Assert.False(FileSystemWalker.IsEmptyFolder(temp.Path));
    }

    [Theory]
    [InlineData(SaveConflictResolution.Replace, "new", null)]
    [InlineData(SaveConflictResolution.Skip, "old", null)]
    [InlineData(SaveConflictResolution.Default, "old", "new")]
    public async Task MoveDirectory_ResolvesConflictsAndDeletesSource(SaveConflictResolution resolution, string kept, string copy)
    {
        using var temp = new TempFolder();
        temp.File("from/a.txt", "new");
        temp.File("from/sub/c.txt", "c");
        temp.File("to/a.txt", "old");
        var asked = new List<SystemPath>();

        var result = await DirectoryHelper.MoveDirectoryAsync(temp.Path.Append("from"), temp.Path.Append("to"),
            path => { asked.Add(path); return Task.FromResult(resolution); });

        Assert.False(result.IsCancelled);
        // The callback is asked only once, for the clashing a.txt; sub/c.txt moves without a
        // prompt.
        Assert.Equal(new[] { temp.Path.Append("to", "a.txt") }, asked);
        Assert.Equal(kept, File.ReadAllText(temp.Path.Append("to", "a.txt")));
        Assert.Equal(copy, temp.Path.Append("to", "a (copy).txt").FileExists() ? File.ReadAllText(temp.Path.Append("to", "a (copy).txt")) : null);
        Assert.True(temp.Path.Append("to", "sub", "c.txt").FileExists());
        // In every case the source folder is gone once the move finishes.
        Assert.False(temp.Path.Append("from").Exists());
    }

    [Theory]
    [InlineData("")]
    [InlineData("sub/")]
    public async Task MoveDirectory_Break_KeepsTheSource(string folder)
    {
        using var temp = new TempFolder();
        temp.File($"from/{folder}a.txt", "new");
        temp.File($"to/{folder}a.txt", "old");

        var result = await DirectoryHelper.MoveDirectoryAsync(temp.Path.Append("from"), temp.Path.Append("to"),
            _ => Task.FromResult(SaveConflictResolution.Break));

        // Break cancels the move: both files keep their contents, no copy is made and the source
        // stays.
        Assert.True(result.IsCancelled);
        Assert.Equal("new", File.ReadAllText(temp.Path.Append($"from/{folder}a.txt")));
        Assert.Equal("old", File.ReadAllText(temp.Path.Append($"to/{folder}a.txt")));
        Assert.False(temp.Path.Append($"to/{folder}a (copy).txt").FileExists());
    }
}
