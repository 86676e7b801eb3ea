/*
 * Links each recording in an associate request to a target entity, and also to the parent when
 * that parent is a project, by inserting item relations through the server. The first recording
 * triggers one Yes/No confirmation, and its answer is kept in m_ifAssociate for the rest of the
 * loop, so declining skips every later recording. A recording whose relations all exist already
 * gets a warning and is skipped. Newly linked recordings are marked known and collected, then
 * announced in one ItemUpdated insert event and returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Windows.Forms;

//
using log4net;
//
using PELDEBEX.Library.FormLibrary;
//
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Default.EventArgs;
using PELDEBEX.Client.Framework.Recording.Action;
using PELDEBEX.Client.Framework.Recording.Action.EventArgs;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Global;
using PELDEBEX.Library.ClientLibrary;
using CommonObj = PELDEBEX.ServerCluster.Common;
using RecordingObj = PELDEBEX.ServerCluster.Recording;

namespace PELDEBEX.Client.Recording.Action
{
    /// <summary>
    /// Represents associate worker.
    /// </summary>
    public class AssociateWorker : AsyncWorker<AssociateEventArgs, IList<NewRecordingEventArgs>>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AssociateWorker"/> class.
        /// </summary>
        /// <param name="sender"></param>
        public AssociateWorker(object sender)
        {
            // The sender is kept so that the ItemUpdated event raised after the loop reports the
            // same source that started the association.
            m_sender = sender;
        }

        #endregion

        #region Override Functions
        protected override IList<NewRecordingEventArgs> _Run(AssociateEventArgs param)
        {
            // A null request returns an empty list without prompting the user or raising any
            // event.
            if (param == null)
            {
                return new List<NewRecordingEventArgs>();
            }

            m_associateArgs = param;
            // Setting both flags here makes the confirmation dialog appear once per run, on the
            // first recording.
            m_ifConfirmLink = true;
            m_ifAssociate = true;

            foreach (NewRecordingEventArgs args in m_associateArgs.Recordings)
            {
                // After a No answer m_ifAssociate stays false, so the remaining recordings are
                // passed over without further dialogs.
                if (m_ifAssociate)
                    Associate(m_associateArgs.Entity, m_associateArgs.Parent, args);
                // Cancellation is checked only after each recording is processed, so it takes
                // effect between recordings and never partway through one.
                if (IfCancel)
                    break;
            }

            // The event is raised only when at least one recording was newly linked; if every
            // recording was skipped or declined, listeners are not notified.
            if (m_updateList.Count > 0)
            {
                ItemUpdatedEventArgs<NewRecordingEventArgs> e =
                    new ItemUpdatedEventArgs<NewRecordingEventArgs>(
                    m_updateList, Client.Framework.Default.Types.ItemUpdatedType.Insert);
                ModuleInfoCollection.DefaultModule.RaiseSupportedEvent(
                    "Default.EventKeys.ItemUpdated",
                    m_sender, e);
            }

            return m_updateList;
        }
        #endregion
        #region Private Member

        /// <summary>
        /// Associates the recording a to entity.
        /// </summary>
        /// <param name="entity"></param>

        private void Associate(IEntityItem entity, IEntityItem parent, NewRecordingEventArgs args)
        {
            if (m_ifConfirmLink)
            {
                // The flag is cleared before the dialog is shown, so later calls in the same run
                // go straight to linking.
                m_ifConfirmLink = false;
                string caption = LanguageService.GetString("Common.Message.15");
                string message;
                // With three recordings, for example, the message shows the count 3 instead of a
                // name; with a single recording it names that recording.
                if (m_associateArgs.Recordings.Length > 1)
                    message = string.Format(LanguageService.GetString("Dialog.Recording.3"), m_associateArgs.Recordings.Length, Entity.GetCurrentEntityName(entity.EntityType, true, false), entity.Name);
                else
                    message = string.Format(LanguageService.GetString("Dialog.Recording.2"), args.Recording.Name, Entity.GetCurrentEntityName(entity.EntityType, true, false), entity.Name);
                if (PELDEBEXMessageBox.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    m_ifAssociate = false;
                    return;
                }
                else
                {
                    m_ifAssociate = true;
                }

            }

            CommonObj.ItemRelation[] tempRelations;

            // A project parent gets its own project-to-recording relation next to the
            // entity-to-recording one; any other parent, or none, gives just the entity relation.
            if (parent != null && parent.EntityType == CommonObj.EntityType.Project)
            {
                tempRelations = new CommonObj.ItemRelation[2];
                tempRelations[0] = new CommonObj.ItemRelation(parent.EntityType,
                                        parent.Id, CommonObj.ItemType.Recording, args.Recording.Id, CommonObj.ItemDirection.LeftToRight);
                tempRelations[1] = new CommonObj.ItemRelation(entity.EntityType,
                                        entity.Id, CommonObj.ItemType.Recording, args.Recording.Id, CommonObj.ItemDirection.LeftToRight);

            }
            else
            {
                tempRelations = new CommonObj.ItemRelation[1];
                tempRelations[0] = new CommonObj.ItemRelation(entity.EntityType,
                                    entity.Id, CommonObj.ItemType.Recording, args.Recording.Id, CommonObj.ItemDirection.LeftToRight);
            }


            // This starts true and turns false at the first missing relation, so the warning
            // appears only when every relation exists. If the project link exists but the entity
            // link does not, linking goes on.
            bool ifExisting = true;
            try
            {
                foreach (CommonObj.ItemRelation relation in tempRelations)
                {
                    if (!ServerProvider.Server.ItemRelationDB.Contains(relation.LeftType,
                        relation.LeftId, relation.RightType, relation.RightId, relation.Direction))
                    {
                        ifExisting = false;
                        break;
                    }
                }
            }
            catch (Exception exCheck)
            {
                // A failed lookup is logged and shown, and only this recording is skipped; the
                // loop in _Run moves on to the next one.
                m_logger.Error("Failed to insert recording link!", exCheck);
                string text = exCheck.Message;
                string caption = LanguageService.GetString("Common.Dialog.9");
                PELDEBEXMessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (ifExisting)
            {
                string message = string.Format(LanguageService.GetString("Dialog.Recording.1"), args.Recording.Name, Entity.GetCurrentEntityName(entity.EntityType, true, false), entity.Name);
                string caption = LanguageService.GetString("Common.Message.14");
                PELDEBEXMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (m_ifAssociate)
            {
                // Insert to database.
                try
                {
                    // Each relation is checked again so that only missing ones are inserted. If an
                    // insert fails partway, the method returns before the recording is marked
                    // known or added to the result list.
                    foreach (CommonObj.ItemRelation relation in tempRelations)
                    {
                        if (!ServerProvider.Server.ItemRelationDB.Contains(relation.LeftType,
                            relation.LeftId, relation.RightType, relation.RightId, relation.Direction))
                            ServerProvider.Server.ItemRelationDB.Insert(relation);
                    }

                }
                catch (Exception ex)
                {
                    m_logger.Error("Failed to insert itemRelation!", ex);
                    string text = ex.Message;
                    string caption = LanguageService.GetString("Common.Message.14");
                    PELDEBEXMessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                // Mark the recording as known.
                // Update to database.
                if (!args.IsKnown)
                {
                    CommonObj.ItemNew obj = new CommonObj.ItemNew(Global.Global.LoginUserId,
                        CommonObj.ItemType.Recording,
                        args.ItemId, args.ItemDirection, true, args.IsRead);
                    args.IsKnown = true;
                    // This update sits outside any try block, so a server failure here is not
                    // handled in this method and propagates out of _Run.
                    ServerProvider.Server.ItemNewDB.Update(obj);
                }

                // Only recordings that reach this point, meaning confirmed and newly linked,
                // appear in the returned list and the ItemUpdated event.
                m_updateList.Add(args);
            }
        }
        #endregion

        #region Member Variables

        private object m_sender;
        private AssociateEventArgs m_associateArgs;
        /// <summary>
        /// True until the first Associate call of a run has shown the confirmation.
        /// </summary>
        private bool m_ifConfirmLink;
        /// <summary>
        /// Holds the user's confirmation answer for the whole run.
        /// </summary>
        private bool m_ifAssociate;
        /// <summary>
        /// Collects the recordings linked by this worker; it is both the return value of _Run and
        /// the payload of the ItemUpdated event.
        /// </summary>
        private readonly List<NewRecordingEventArgs> m_updateList = new List<NewRecordingEventArgs>();

        // Log4Net logger.
        private static readonly ILog m_logger =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion
    }
}
