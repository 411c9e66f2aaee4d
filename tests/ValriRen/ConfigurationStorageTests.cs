/*
 * Tests that settings go through one file per application name. With AutoSave on, each Set or
 * Delete is visible at once to another instance. Without it, only Save writes and Load rereads.
 * The common variant keeps its file under the all-users data folder. TempUserFolder supplies the
 * per-user folder, and AppName gives each test its own application folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ValriRen.Utilities;
using Xunit;

namespace Tests.ValriRen
{
    public class ConfigurationStorageTests
    {
        static string AppName()
        {
            return "ValriRenTest" + Guid.NewGuid().ToString("N");
        }

        [Fact]
        public void AutoSavedSettingsAreSharedThroughTheUsersFile()
        {
            using (TempUserFolder user = new TempUserFolder())
            {
                string app = AppName();
                // Both instances use AutoSave, so every change the writer makes reaches the file
                // and the reader sees it without an explicit Load.
                ConfigurationStorage writer = new ConfigurationStorage { ApplicationName = app, AutoSave = true };
                ConfigurationStorage reader = new ConfigurationStorage { ApplicationName = app, AutoSave = true };

                writer.Set("colour", "red");
                writer.SetPrivate("list", new List<int> { 1, 2 });
                Assert.Equal(Path.Combine(user.Path, app), reader.GetFolderName());
                Assert.True(File.Exists(Path.Combine(user.Path, app, "ConfigurationStorage.csf")));
                Assert.Equal("red", reader.Get("colour", "none"));
                Assert.Equal(new List<int> { 1, 2 }, reader.GetPrivate("list"));
                // Values stored with Set and values stored with SetPrivate are kept apart, so
                // "colour" is not found as a private value.
                Assert.Null(reader.GetPrivate("colour"));

                reader.Delete("colour");
                // The reader's Delete reaches the writer through the file, and only the named key
                // goes; "list" stays.
                Assert.False(writer.Exists("colour"));
                Assert.True(writer.Exists("list"));
                Assert.Equal("none", writer.Get("colour", "none"));
            }
        }

        [Fact]
        public void WithoutAutoSaveOnlySaveWritesAndLoadReplacesTheTable()
        {
            using (TempUserFolder user = new TempUserFolder())
            {
                string app = AppName();
                ConfigurationStorage storage = new ConfigurationStorage { ApplicationName = app };
                storage.Set("a", 1);
                ConfigurationStorage other = new ConfigurationStorage { ApplicationName = app };
                // Nothing has been saved yet, so Load finds no file and returns false.
                Assert.False(other.Load());

                Assert.True(storage.Save());
                storage.Set("b", 2);
                Assert.True(other.Load());
                Assert.Equal(1, other.Get("a"));
                // "b" was set after the save, so the reloaded table holds only "a".
                Assert.Null(other.Get("b"));
                other.Set("c", 3);
                Assert.True(other.Save());
                Assert.True(storage.Save());
                Assert.True(other.Load());
                // The storage instance saved after the other one, yet "c" survives. Saving keeps
                // keys written by another instance.
                Assert.Equal(new object[] { 1, 2, 3 }, new[] { other.Get("a"), other.Get("b"), other.Get("c") });
                Assert.Equal(5, other.Get("x") ?? 5);
                // A storage with no ApplicationName cannot save.
                Assert.False(new ConfigurationStorage().Save());
            }
        }

        [Fact]
        public void CommonStorageIsForAllUsers()
        {
            // This test uses no TempUserFolder, so it writes to the real all-users folder and
            // deletes that folder at the end.
            CommonConfigurationStorage common = new CommonConfigurationStorage { ApplicationName = AppName() };
            Assert.True(common.AllUsers);
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), common.ApplicationName), common.GetFolderName());
            common.Set("shared", "yes");
            Assert.True(common.Save());
            Assert.Equal("yes", new CommonConfigurationStorage { ApplicationName = common.ApplicationName, AutoSave = true }.Get("shared", "no"));
            Directory.Delete(common.GetFolderName(), true);
        }
    }
}
