using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace PELDEBEX.Library.FormLibrary
{
    /// <summary>
    /// Shows the client's message boxes.
    /// </summary>
    public static class PELDEBEXMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}

namespace PELDEBEX.Library.ClientLibrary
{
    /// <summary>
    /// Runs a job on a worker thread while a wait dialog is shown.
    /// </summary>
    public abstract class AsyncWorker<TParam, TResult>
    {
        /// <summary>
        /// Runs the job; an exception of the job is thrown again here.
        /// </summary>
        public TResult Run(TParam param, bool showWait, bool canCancel, Form owner)
        {
            if (!showWait)
                return _Run(param);
            TResult result = default(TResult);
            ExceptionDispatchInfo error = null;
            using (Form wait = new Form())
            {
                Button cancel = new Button();
                cancel.Text = "Cancel";
                cancel.Enabled = canCancel;
                cancel.Click += delegate { m_ifCancel = true; };
                wait.Text = "Please wait";
                wait.ControlBox = false;
                wait.Controls.Add(cancel);
                wait.Shown += delegate
                {
                    new Thread(delegate()
                    {
                        try
                        {
                            result = _Run(param);
                        }
                        catch (Exception ex)
                        {
                            error = ExceptionDispatchInfo.Capture(ex);
                        }
                        wait.BeginInvoke(new MethodInvoker(wait.Close));
                    }).Start();
                };
                wait.ShowDialog(owner);
            }
            if (error != null)
                error.Throw();
            return result;
        }

        protected abstract TResult _Run(TParam param);

        /// <summary>
        /// Gets whether the user asked to cancel the job.
        /// </summary>
        protected bool IfCancel
        {
            get { return m_ifCancel; }
        }

        private volatile bool m_ifCancel;
    }
}
