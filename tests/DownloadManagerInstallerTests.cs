/*
 * Drives DownloadManagerInstaller against a download page kept in a fresh temp folder, which the
 * constructor creates and names in DOWNLOAD_MANAGER_DIR and Dispose deletes. Files to add are
 * written into the same folder. Tests check the copied file under page/group/version, the lines in
 * elements.txt, and HasError with Msg.
 */
using System;
using System.IO;
using ER.DownloadManagerApp;
using Xunit;

namespace ER.Tests
{
    /// <summary>
    /// Calls the installer as the window does, against the stand-in's download page in a new folder.
    /// </summary>
    public class DownloadManagerInstallerTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public DownloadManagerInstallerTests()
        {
            Directory.CreateDirectory(_folder);
            // The installer's field initializer reads this variable through
            // Factory.Retrieve10Interface, so it must be set before any installer is built.
            Environment.SetEnvironmentVariable("DOWNLOAD_MANAGER_DIR", _folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private string NewFile(string name)
        {
            string file = Path.Combine(_folder, name);
            // Using the name as content lets a test confirm the copy by reading the name back.
            File.WriteAllText(file, name);
            return file;
        }

        private string Listed()
        {
            string list = Path.Combine(_folder, "elements.txt");
            // elements.txt appears only after a first successful add, so a missing list counts as
            // empty.
            return File.Exists(list) ? File.ReadAllText(list) : "";
        }

        [Fact]
        public void AddPutsTheFileOnThePageOnce()
        {
            string file = NewFile("setup.exe");

            DownloadManagerInstaller first = new DownloadManagerInstaller("public", "Tools", "Tool", "1.0", file, false, false);
            Assert.False(first.HasError, first.Msg);
            Assert.Equal("setup.exe", File.ReadAllText(Path.Combine(_folder, "public", "Tools", "1.0", "setup.exe")));

            // Same page, group, version and name without overwrite matches a listed line, so
            // StartAddElement refuses and Msg names 'Tool'.
            DownloadManagerInstaller again = new DownloadManagerInstaller("public", "Tools", "Tool", "1.0", file, false, false);
            Assert.True(again.HasError);
            Assert.Contains("Tool", again.Msg);
        }

        [Fact]
        public void AddNamesMultipleItemsAfterTheirFiles()
        {
            foreach (string name in new[] { "client-x64.msi", "client-x86.msi" })
            {
                // Product is empty because isMultipleItems names each element after its file, e.g.
                // client-x64.msi gives client-x64.
                DownloadManagerInstaller dm = new DownloadManagerInstaller("admin", "Clients", "", "2025 R3", NewFile(name), false, true);
                Assert.False(dm.HasError, dm.Msg);
            }

            Assert.Contains("admin\tClients\t2025 R3\tclient-x64\t", Listed());
            Assert.Contains("admin\tClients\t2025 R3\tclient-x86\t", Listed());
        }

        [Fact]
        public void AddWithoutAFileFailsAndListsNothing()
        {
            // The empty path passes StartAddElement but File.Copy throws, so ActionDone gets
            // "failure" and nothing is appended.
            DownloadManagerInstaller dm = new DownloadManagerInstaller("public", "Tools", "Tool", "1.0", "", false, false);

            Assert.True(dm.HasError);
            Assert.False(string.IsNullOrEmpty(dm.Msg));
            Assert.Equal("", Listed());
        }

        [Fact]
        public void CheckIsAvailableNeedsTheDownloadManager()
        {
            // A folder that doesn't exist makes the Factory return null.
            Environment.SetEnvironmentVariable("DOWNLOAD_MANAGER_DIR", Path.Combine(_folder, "missing"));
            Assert.False(new DownloadManagerInstaller().CheckIsAvailable());

            Environment.SetEnvironmentVariable("DOWNLOAD_MANAGER_DIR", _folder);
            Assert.True(new DownloadManagerInstaller().CheckIsAvailable());
        }

        [Fact]
        public void OpenDownloadManagerShowsWhatWasAdded()
        {
            new DownloadManagerInstaller("public", "Tools", "Tool", "1.0", NewFile("setup.exe"), false, false);
            StringWriter shown = new StringWriter();
            Console.SetOut(shown);
            new DownloadManagerInstaller().OpenDownloadManager();

            Assert.Contains("public\tTools\t1.0\tTool\tsetup.exe", shown.ToString());
        }
    }
}
