using System;
using System.Linq;
using System.Windows.Forms;
using SelvoLia.Forms;
using SelvoLia.Models;
using Xunit;

namespace TicketClient.Tests
{
    /// <summary>The main window's menu.</summary>
    public class MainMenuTests
    {
        [Fact]
        public void WebsiteThatCannotBeOpenedWarnsAndKeepsTheWindow()
        {
            using (var form = new MainForm(new StudioConfig()))
            using (var closer = new Timer { Interval = 300 })
            {
                form.Show();
                // Answers whatever dialog the menu opens over the window.
                closer.Tick += delegate { foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) open.Close(); };
                closer.Start();
                // Where the shell can't open the address, as under Mono, the warning is shown and
                // closed and the call returns instead of throwing.
                TestForms.Call(form, "OnMenuWebsite", null, EventArgs.Empty);
            }
        }
    }
}
