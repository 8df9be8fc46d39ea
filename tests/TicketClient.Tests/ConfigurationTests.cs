/*
 * Tests ConfigStorage and ConfigForm together. Each test points the application-data folder at a
 * new temporary directory through XDG_CONFIG_HOME, which is where ApplicationData resolves on
 * Unix. xUnit builds a new instance for every test, so the constructor and Dispose bracket each
 * one. The tests cover the first setup saving data that reloads as complete, Cancel leaving both
 * the object and the file untouched, and the failure paths of Save and Load.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SelvoLia.Forms;
using SelvoLia.Models;
using Xunit;

namespace TicketClient.Tests
{
    /// <summary>
    /// The studio data through the start's load, the first setup and File > configuration, each
    /// test with an application-data folder of its own.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// A GUID without hyphens gives each instance its own folder name under the temp path.
        /// </summary>
        readonly string appData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public ConfigurationTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);
        }

        public void Dispose()
        {
            // A test that never writes anything leaves no folder, hence the check. The delete is
            // recursive.
            if (Directory.Exists(appData)) Directory.Delete(appData, true);
        }

        [Fact]
        public void FirstSetupSavesTheDataThatTheNextStartFindsComplete()
        {
            // The folder is empty, so Load finds no file and returns an empty config that is not
            // complete.
            Assert.False(ConfigStorage.Load().IsComplete);
            using (var form = new ConfigForm(ConfigStorage.Load(), true))
            {
                form.Show();
                // The name is typed with spaces around it. The reload expects it without them, so
                // the dialog must trim before saving.
                form.Controls["txtStudio"].Text = " Studio Rossi ";
                form.Controls["txtPartitaIva"].Text = "IT 123 456 789 03";
                form.Controls["txtTelefono"].Text = "+39 02 1234567";
                form.Controls["txtReferente"].Text = "Mario Rossi";
                form.Controls["txtEmail"].Text = "mario.rossi@example.com";
                // Saving must set DialogResult to OK. The data is then checked by loading it again
                // from disk after the form is disposed.
                TestForms.Click(form, "btnSalva");
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }

            StudioConfig saved = ConfigStorage.Load();
            Assert.True(saved.IsComplete);
            Assert.Equal("Studio Rossi", saved.Studio);
            Assert.Equal("mario.rossi@example.com", saved.Email);
        }

        [Fact]
        public void ConfigurationDialogShowsTheCurrentDataAndCancelChangesNothing()
        {
            var current = new StudioConfig { Studio = "Studio Rossi", PartitaIva = "12345678903", Telefono = "021234567", Referente = "Mario Rossi", Email = "mario@example.com" };
            // The current data is saved first and the file's text is kept, so the end of the test
            // can show that Cancel wrote nothing.
            ConfigStorage.Save(current);
            string saved = File.ReadAllText(ConfigStorage.GetConfigFilePath());

            using (var form = new ConfigForm(current, false))
            {
                form.Show();
                Assert.Equal("Mario Rossi", form.Controls["txtReferente"].Text);
                form.Controls["txtReferente"].Text = "Luca Bianchi";
                // Cancel follows an edit. The form's Config must still hold the original value.
                TestForms.Click(form, "btnAnnulla");
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
                Assert.Equal("Mario Rossi", form.Config.Referente);
            }
            Assert.Equal(saved, File.ReadAllText(ConfigStorage.GetConfigFilePath()));
        }

        [Fact]
        public void UnreadableFileLoadsAsIncompleteAndAFailedSaveThrows()
        {
            // Only the parent folder is created, and a file is put where the config folder should
            // be. Directory.CreateDirectory in Save therefore fails with an IOException.
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigStorage.GetConfigDirectory()));
            File.WriteAllText(ConfigStorage.GetConfigDirectory(), "not a folder");
            Assert.ThrowsAny<IOException>(() => ConfigStorage.Save(new StudioConfig()));

            File.Delete(ConfigStorage.GetConfigDirectory());
            Directory.CreateDirectory(ConfigStorage.GetConfigDirectory());
            // A real folder now holds truncated JSON. ReadObject throws, and Load's catch returns
            // an empty, incomplete config.
            File.WriteAllText(ConfigStorage.GetConfigFilePath(), "{\"studio\":");
            Assert.False(ConfigStorage.Load().IsComplete);
        }
    }
}
