/*
 * Tests GenerateRRRPD_v1, which builds a manifest from a list of files and an older manifest. The
 * first test passes a changed file that has an old entry, a new file and a file that does not
 * exist, and checks level, URLs, hashes, versions, tags and access. The second test makes
 * generation fail through a null item list, and checks the reported error and the missing list,
 * with no manifest returned.
 */
using System.Collections.Generic;
using System.IO;
using Vision.RRRP;
using Xunit;

public class RemoteResourceManifestTests
{
    [Fact]
    public void ANewManifestCarriesOldEntriesForwardAndRaisesTheVersionOfChangedFiles()
    {
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        try
        {
            var changed = new FileInfo(Path.Combine(dir, "a.bundle"));
            File.WriteAllText(changed.FullName, "new content");
            var added = new FileInfo(Path.Combine(dir, "b.bundle"));
            File.WriteAllText(added.FullName, "b");
            // gone is never written, so it is the file reported as missing, and its hash comes out
            // as "".
            var gone = new FileInfo(Path.Combine(dir, "gone.bundle"));

            var old = new RemoteResourceData(2, "");
            // The old entry has version 3 and hash OLD. The new hash differs, so the version is
            // expected to rise to 4, while uid and Access are kept and the empty tag is dropped.
            old.Items.Add(new RRDItem { Name = "a.bundle", SHA_1 = "OLD", Version = 3, Tags = "hero,,prop", uid = "uid-a", Access = 7 });

            var manifest = RemoteResourceRequestProtocol.GenerateRRRPD_v1(
                new List<FileInfo> { changed, added, gone }, out var missing, old, "prev.json", dir);

            Assert.Equal(4, manifest.Level);
            Assert.Equal("prev.json", manifest.prev_JsonURL);
            Assert.Equal(new[] { gone }, missing);
            var a = manifest.Items[0];
            // RequestURL is the path relative to dir, starting with the platform's separator.
            Assert.Equal(Path.DirectorySeparatorChar + "a.bundle", a.RequestURL);
            Assert.Equal(RRPD_Tools.GetSHA_1(changed.FullName), a.SHA_1);
            Assert.Equal(59, a.SHA_1.Length);
            Assert.Equal(4, a.Version);
            Assert.Equal("hero,prop", a.Tags);
            Assert.Equal("uid-a", a.uid);
            Assert.Equal(7, a.Access);
            var b = manifest.Items[1];
            Assert.Equal(1, b.Version);
            // A file with no old entry starts at version 1 with Access 0xffff.
            Assert.Equal(0xffff, b.Access);
            Assert.Equal("", RRPD_Tools.GetSHA_1(gone));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void AFailureReportsEveryFileMissingAndGivesNoManifest()
    {
        string error = null;
        var files = new List<FileInfo> { new FileInfo(Path.GetTempFileName()) };
        try
        {
            // A null Items list makes generation throw. The error reaches the caller only as text
            // through onerror.
            var old = new RemoteResourceData(0, "") { Items = null };
            var manifest = RemoteResourceRequestProtocol.GenerateRRRPD_v1(files, out var missing, old, onerror: e => error = e);
            Assert.Null(manifest);
            // On failure, missing is the very list that was passed in.
            Assert.Same(files, missing);
            Assert.Contains("ArgumentNullException", error);
        }
        finally
        {
            files[0].Delete();
        }
    }
}
