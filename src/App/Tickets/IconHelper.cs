using System;
using System.Drawing;
using System.Windows.Forms;

namespace App.Tickets
{
    static class IconHelper
    {
        /// <summary>
        /// Gives the form the icon of the program's own executable. Where none can be had the form
        /// keeps its default one.
        /// </summary>
        public static void ApplyAppIcon(Form form)
        {
            try { form.Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); }
            catch (Exception) { }
        }
    }
}
