using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The forms share one UI toolkit and the tests one application-data folder setting: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TicketClient.Tests
{
    /// <summary>Reaches a form's private controls and handlers, as a user's clicks would.</summary>
    static class TestForms
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static T Field<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, Private).GetValue(form);
        }

        public static object Call(Form form, string method, params object[] args)
        {
            return form.GetType().GetMethod(method, Private).Invoke(form, args);
        }

        public static void Click(Form form, string button)
        {
            ((Button)form.Controls[button]).PerformClick();
        }
    }
}
