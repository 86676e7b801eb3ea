/*
 * Handles the recording module's Associate event key by casting the incoming event args to
 * AssociateEventArgs and passing them to a new AssociateWorker, which runs with the main form.
 * Exceptions thrown by the Run call are logged and shown in a stop dialog. The handler returns
 * null in every case, so the linked recordings reach other code only through the worker's
 * ItemUpdated event.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

//
using log4net;
//
using PELDEBEX.Library.FormLibrary;
//
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Default.EventArgs;
using PELDEBEX.Client.Framework.Recording.Action;
using PELDEBEX.Client.Framework.Recording.Action.EventArgs;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Global;
using PELDEBEX.Library.ClientLibrary;

namespace PELDEBEX.Client.Recording.Action
{
    /// <summary>
    /// Defines the action of recording module.
    /// </summary>
    [Module("Recording.Action.Modules.RecordingAction")]
    public sealed class RecordingAction : BaseClass
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RecordingAction"/> class.
        /// </summary>
        public RecordingAction()
        {
            // Registering in the constructor wires the Associate key as soon as the module
            // instance exists.
            RegisterHandlers();
        }

        public override void RegisterHandlers()
        {
            // The base registrations run first, and then the Associate key is added on top of
            // them.
            base.RegisterHandlers();
            RegisterHandler(EventKeys.Associate, OnAssociate);
        }

        #region Event Handlers

        /// <summary>
        /// Associate event handler.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        private EventArgs OnAssociate(string key, object sender, EventArgs e)
        {
            // The direct cast throws if e is any other type, and because this happens outside the
            // try block in Associate, that exception is not caught here.
            AssociateEventArgs args = (AssociateEventArgs)e;
            return Associate(sender, args);
        }

        #endregion

        #region Command execution

        /// <summary>
        /// Associates recording with the entity.
        /// </summary>
        /// <param name="sender"></param>
        private NewRecordingEventArgs Associate(object sender, AssociateEventArgs args)
        {
            try
            {
                // Create a new associate worker.
                AssociateWorker worker = new AssociateWorker(sender);

                // Process.
                worker.Run(args, true, true, Global.Global.FrmMain);
            }
            catch (Exception ex)
            {
                m_logger.Error("Failed to associate!", ex);
                string caption = LanguageService.GetString("Common.Message.AssociateFailed.Caption");
                PELDEBEXMessageBox.Show(ex.Message, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            
            // The result is always null; callers get the linked recordings from the ItemUpdated
            // event and not from this return value.
            return null;
        }

        #endregion

        #region Member Variables

        // Log4Net logger.
        private static readonly ILog m_logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
