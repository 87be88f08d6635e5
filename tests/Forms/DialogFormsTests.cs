/*
 * Drives two dialogs through their real button handlers. DialogRun.Show builds a form on its own
 * STA thread and shows it modally. Once the form is shown, it posts the test steps onto the form's
 * message loop, while a 50 ms timer closes every other visible form and records its caption. The
 * steps reach private controls by field name through DialogRun.Field, press buttons with
 * PerformClick, and store what they observe in locals that the test asserts after Show returns. An
 * exception from the steps or the thread is rethrown on the test thread.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using CryptoPortal;
using CryptoPortal.Forms;
using Xunit;

namespace Security.Tests.Forms
{
    /// <summary>
    /// Application.OpenForms spans the whole process, so a closer timer from one test would
    /// otherwise see and close forms from another test running at the same time.
    /// </summary>
    [CollectionDefinition("Forms", DisableParallelization = true)]
    public class FormsCollection
    {
    }

    /// <summary>
    /// Shows a form modally on its own STA thread, runs the steps once it is shown, and closes any message box the
    /// steps raise (recording its caption), so the form's own handlers run as they do for a user.
    /// </summary>
    internal sealed class DialogRun
    {
        /// <summary>
        /// The captions of the forms the timer closed, in closing order. The steps can read this
        /// list mid-run, because the timer and the steps both run on the dialog's thread.
        /// </summary>
        public readonly List<string> MessageBoxes = new List<string>();
        /// <summary>
        /// Set only after the modal loop ends, so the steps still see the default value.
        /// </summary>
        public DialogResult Result;

        /// <summary>
        /// Looks up a non-public instance field by name. A wrong name makes GetField return null,
        /// so GetValue throws NullReferenceException, and a field of another type fails the cast.
        /// </summary>
        public static T Field<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        /// <summary>
        /// create runs on the new thread, so the form and its handle belong to that thread. steps
        /// runs once, after Shown, while ShowDialog's modal loop is pumping.
        /// </summary>
        public static DialogRun Show(Func<Form> create, Action<Form, DialogRun> steps)
        {
            var run = new DialogRun();
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    var form = create();
                    // A WinForms timer ticks on this thread's message loop, which ShowDialog
                    // pumps. A nested loop started from a handler keeps serving it, so it still
                    // fires while a click handler is blocked in another window.
                    var closer = new System.Windows.Forms.Timer { Interval = 50 };
                    closer.Tick += (s, e) =>
                    {
                        // ToList takes a snapshot first, because closing a form removes it from
                        // OpenForms during enumeration. The dialog itself and hidden forms are
                        // skipped.
                        foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToList())
                        {
                            run.MessageBoxes.Add(box.Text);
                            box.Close();
                        }
                    };
                    closer.Start();
                    // BeginInvoke queues the steps behind the Shown event, so they start only
                    // after the form has finished showing rather than inside the event.
                    form.Shown += (s, e) => form.BeginInvoke((Action)(() =>
                    {
                        // A failed assertion is stored instead of thrown, so the modal loop can
                        // end normally. finally closes the form if the steps left it open, which
                        // makes ShowDialog return.
                        try { steps(form, run); }
                        catch (Exception ex) { error = ex; }
                        finally { if (form.Visible) form.Close(); }
                    }));
                    run.Result = form.ShowDialog();
                    closer.Dispose();
                    form.Dispose();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            // A background thread does not keep the test process alive if a dialog never closes.
            thread.IsBackground = true;
            // WinForms dialogs must run on a single-threaded apartment thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Sixty seconds bounds a dialog that never closes; the thread is then left running in
            // the background.
            if (!thread.Join(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("dialog did not close");
            // Capture keeps the original stack trace, so a failed Assert inside the steps reports
            // where it actually failed.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            return run;
        }
    }

    [Collection("Forms")]
    public class FrmPasswordTests
    {
        private static void Type(Form form, string field, string text) =>
            DialogRun.Field<Control>(form, field).Text = text;

        /// <summary>
        /// Presses the button these tests use to confirm the entry.
        /// </summary>
        private static void Ok(Form form) => DialogRun.Field<Button>(form, "simpleButton2").PerformClick();

        [Fact]
        public void NewPasswordIsTakenOnlyWhenBothFieldsMatch()
        {
            // With an empty current password, the first press with mismatched fields must leave
            // the dialog open, raise one message box and leave Password empty. Only the second,
            // matching press closes it with the new value.
            FrmPassword dialog = null;
            var visibleConfirm = false;
            var closedOnMismatch = true;
            var run = DialogRun.Show(() => dialog = new FrmPassword(string.Empty), (form, r) =>
            {
                // An empty current password makes the dialog open straight at the new-password
                // stage, with the confirmation field already visible.
                visibleConfirm = DialogRun.Field<Control>(form, "textEdit2").Visible && form.Text == "Новый пароль";
                Type(form, "textEdit1", "secret1");
                Type(form, "textEdit2", "secret2");
                Ok(form);
                // Read right after the click: PerformClick runs the handler synchronously, so the
                // dialog's state after the mismatch is already settled.
                closedOnMismatch = !form.Visible;
                Assert.Equal(string.Empty, dialog.Password);
                Type(form, "textEdit2", "secret1");
                Ok(form);
            });

            Assert.True(visibleConfirm);
            Assert.False(closedOnMismatch);
            Assert.Single(run.MessageBoxes);
            Assert.Equal("secret1", dialog.Password);
        }

        [Fact]
        public void OldPasswordMustMatchBeforeNewOneIsAsked()
        {
            // Three snapshots trace the stages. First, the old-password stage with the
            // confirmation hidden. After a wrong entry, the same stage with one message box. After
            // the right entry, the new-password stage with the confirmation shown and the first
            // field cleared.
            FrmPassword dialog = null;
            var steps = new List<string>();
            var run = DialogRun.Show(() => dialog = new FrmPassword("old"), (form, r) =>
            {
                var confirm = DialogRun.Field<Control>(form, "textEdit2");
                steps.Add(form.Text + "|" + confirm.Visible);
                Type(form, "textEdit1", "wrong");
                Ok(form);
                steps.Add(form.Text + "|" + confirm.Visible + "|" + r.MessageBoxes.Count);
                Type(form, "textEdit1", "old");
                Ok(form);
                steps.Add(form.Text + "|" + confirm.Visible + "|" + r.MessageBoxes.Count + "|" + DialogRun.Field<Control>(form, "textEdit1").Text);
                // simpleButton1 ends the dialog without a new entry, so Password keeps the old
                // value "old".
                DialogRun.Field<Button>(form, "simpleButton1").PerformClick();
            });

            Assert.Equal(new[] { "Старый пароль|False", "Старый пароль|False|1", "Новый пароль|True|1|" }, steps);
            Assert.Equal("old", dialog.Password);
        }
    }

    [Collection("Forms")]
    public class FormSelectRecordTests
    {
        /// <summary>
        /// The table name is expected to become the form caption, and the three rows fill the grid.
        /// </summary>
        private static DataTable Organizations()
        {
            var table = new DataTable("Организации");
            table.Columns.Add("Code");
            table.Columns.Add("Name");
            table.Rows.Add("A1", "Альфа");
            table.Rows.Add("B2", "Бета");
            table.Rows.Add("C3", "Гамма");
            return table;
        }

        [Fact]
        public void OkReturnsTheFocusedRow()
        {
            var table = Organizations();
            FormSelectRecord dialog = null;
            string caption = null;
            var run = DialogRun.Show(() => dialog = new FormSelectRecord(table), (form, r) =>
            {
                caption = form.Text;
                var grid = DialogRun.Field<DataGridView>(form, "gcData");
                Assert.Equal(3, grid.Rows.Count);
                // Setting CurrentCell moves the focus to the second row, and OK must return that
                // exact DataRow instance.
                grid.CurrentCell = grid.Rows[1].Cells[0];
                DialogRun.Field<Button>(form, "sbOK").PerformClick();
            });

            Assert.Equal("Организации", caption);
            Assert.Equal(DialogResult.OK, run.Result);
            Assert.Same(table.Rows[1], dialog.SelectedRow);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CancelOrOkOnAnEmptyListLeavesNoSelectedRow(bool emptyList)
        {
            // Cancel on a full list and OK on an empty one must both end without DialogResult.OK
            // and with SelectedRow null.
            FormSelectRecord dialog = null;
            var table = Organizations();
            if (emptyList)
                table.Rows.Clear();
            var run = DialogRun.Show(() => dialog = new FormSelectRecord(table),
                (form, r) => DialogRun.Field<Button>(form, emptyList ? "sbOK" : "sbCancel").PerformClick());

            Assert.NotEqual(DialogResult.OK, run.Result);
            Assert.Null(dialog.SelectedRow);
        }
    }
}
