/*
 * Checks what the Associate event does when raised on the default module for the person Alice,
 * with a project, a person or no parent. The static constructor registers the handlers once, the
 * instance constructor gives each test an empty Server, and the Associate helper answers every
 * dialog from a second thread while the event runs, returning the captions it saw. Results are
 * checked in the server's two tables and in the ItemUpdated events collected in the static list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

//
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Default.EventArgs;
using PELDEBEX.Client.Framework.Default.Types;
using PELDEBEX.Client.Framework.Recording.Action;
using PELDEBEX.Client.Framework.Recording.Action.EventArgs;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Recording.Action;
using PELDEBEX.ServerCluster;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.Client.Tests
{
    /// <summary>
    /// Links recordings to a person through the Associate event, answering each message box.
    /// </summary>
    public class AssociateTests
    {
        /// <summary>
        /// AddHandler combines delegates, so registering here rather than per test keeps each
        /// ItemUpdated event from being recorded once for every test run so far.
        /// </summary>
        static AssociateTests()
        {
            Global.Global.LoginUserId = 7;
            new RecordingAction();
            ModuleInfoCollection.DefaultModule.AddHandler("Default.EventKeys.ItemUpdated", (key, sender, e) =>
            {
                m_events.Add((ItemUpdatedEventArgs<NewRecordingEventArgs>)e);
                return null;
            });
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with an empty Server;
        /// m_events is static and has to be cleared.
        /// </summary>
        public AssociateTests()
        {
            m_events.Clear();
            ServerProvider.Server = m_server;
        }

        [Fact]
        public void YesLinksEachRecordingToProjectAndEntity()
        {
            NewRecordingEventArgs[] recordings = { Recording(11), Recording(12) };
            // With Yes only the confirmation shows; both recordings get linked to the project and
            // the person, marked known, and given a new-item row for user 7, and one Insert event
            // carries them.
            Assert.Equal(new[] { Confirm }, Associate(m_project, DialogResult.Yes, false, recordings));
            foreach (NewRecordingEventArgs r in recordings)
            {
                Assert.True(Linked(m_project, r.ItemId) && Linked(m_person, r.ItemId) && r.IsKnown);
                ItemNew row = m_server.ItemNewDB.Single(n => n.ItemId == r.ItemId);
                Assert.True(row.UserId == 7 && row.IsKnown && row.IsRead);
            }
            Assert.Equal(ItemUpdatedType.Insert, m_events.Single().UpdatedType);
            Assert.Equal(recordings, m_events.Single().Items);
        }

        [Fact]
        public void ExistingLinksAndParentTypes()
        {
            // Recording 11 is linked to both, 12 only to the project.
            Link(m_project, 11);
            Link(m_person, 11);
            Link(m_project, 12);
            NewRecordingEventArgs[] recordings = { Recording(11), Recording(12) };
            Assert.Equal(new[] { Confirm, Warning }, Associate(m_project, DialogResult.Yes, false, recordings));
            Assert.Equal(new[] { recordings[1] }, m_events.Single().Items);
            // Three rows before plus one for person and 12 makes 4, so the project link of 12 is
            // not added twice.
            Assert.True(m_server.ItemRelationDB.Count == 4 && Linked(m_person, 12));

            Entity other = new Entity(EntityType.Person, 6, "Bob");
            // A parent of the person type: 13 is expected to be linked to the entity only, not to
            // that parent.
            Associate(other, DialogResult.Yes, false, Recording(13));
            Assert.True(Linked(m_person, 13) && !Linked(other, 13));
        }

        [Fact]
        public void NoLinksNothing()
        {
            Assert.Equal(new[] { Confirm }, Associate(m_project, DialogResult.No, false, Recording(11), Recording(12)));
            Assert.Empty(m_server.ItemRelationDB);
            Assert.Empty(m_server.ItemNewDB);
            Assert.Empty(m_events);
        }

        [Fact]
        public void FailedLookupMovesOnToNextRecording()
        {
            // With no server, after the confirmation each recording is expected to show the error
            // box once, so a failure on 11 still goes on to 12.
            ServerProvider.Server = null;
            string error = LanguageService.GetString("Common.Dialog.9");
            Assert.Equal(new[] { Confirm, error, error }, Associate(m_project, DialogResult.Yes, false, Recording(11), Recording(12)));
            Assert.Empty(m_events);
        }

        [Fact]
        public void WorkerFailureIsShown()
        {
            // A null passed for a params array arrives as a null array; only the failure box is
            // expected, not even the confirmation.
            Assert.Equal(new[] { LanguageService.GetString("Common.Message.AssociateFailed.Caption") },
                Associate(m_project, DialogResult.Yes, false, null));
        }

        [Fact]
        public void CancelStopsAfterCurrentRecording()
        {
            // Cancel is clicked before each box is answered; only recording 11 is expected to be
            // reported.
            Associate(m_project, DialogResult.Yes, true, Recording(11), Recording(12));
            Assert.Equal(11, m_events.Single().Items.Single().ItemId);
        }

        // Raises Associate for the person; answers the confirmation, OK to the rest, and with cancel
        // clicks the wait dialog's Cancel first. Gives the captions shown, in order.
        private static List<string> Associate(IEntityItem parent, DialogResult answer, bool cancel, params NewRecordingEventArgs[] recordings)
        {
            List<string> captions = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            bool done = false;
            // Polls every 20 ms; the answered set makes each form be taken once, and Invoke runs
            // the changes on the UI thread that owns the forms.
            Thread answerer = new Thread(() =>
            {
                while (!done)
                {
                    Form[] forms = Application.OpenForms.Cast<Form>().ToArray();
                    Form wait = forms.FirstOrDefault(f => f.Text == "Please wait");
                    // Invoke needs a window handle, so a form without one yet is taken on a later
                    // pass.
                    foreach (Form form in forms.Where(f => f != wait && f.IsHandleCreated && answered.Add(f)))
                    {
                        captions.Add(form.Text);
                        // The wait dialog is disabled while a message box shows, so its button's click is raised directly.
                        if (cancel)
                            wait.Invoke(new MethodInvoker(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                                .Invoke(wait.Controls[0], new object[] { System.EventArgs.Empty })));
                        // Setting DialogResult closes a modal form; the confirmation gets the
                        // given answer, every other box OK.
                        form.Invoke(new MethodInvoker(() => form.DialogResult = form.Text == Confirm ? answer : DialogResult.OK));
                    }
                    Thread.Sleep(20);
                }
            });
            answerer.Start();
            // Returns only once every modal dialog is closed; Join then makes sure the last
            // caption is added before the list is returned.
            ModuleInfoCollection.DefaultModule.RaiseSupportedEvent(EventKeys.Associate, null,
                new AssociateEventArgs(m_person, parent, recordings));
            done = true;
            answerer.Join();
            return captions;
        }

        private static NewRecordingEventArgs Recording(int id)
        {
            // Uses the id as both recording id and item id, with isRead true.
            return new NewRecordingEventArgs(new ServerCluster.Recording.Recording(id, "R" + id), id,
                ItemDirection.LeftToRight, false, true);
        }

        private void Link(IEntityItem entity, int id)
        {
            m_server.ItemRelationDB.Insert(new ItemRelation(entity.EntityType, entity.Id, ItemType.Recording, id, ItemDirection.LeftToRight));
        }

        private bool Linked(IEntityItem entity, int id)
        {
            return m_server.ItemRelationDB.Contains(entity.EntityType, entity.Id, ItemType.Recording, id, ItemDirection.LeftToRight);
        }

        /// <summary>
        /// Boxes are matched by caption text, read from the same language texts.
        /// </summary>
        private static readonly string Confirm = LanguageService.GetString("Common.Message.15");
        private static readonly string Warning = LanguageService.GetString("Common.Message.14");
        private static readonly Entity m_person = new Entity(EntityType.Person, 5, "Alice");
        private static readonly Entity m_project = new Entity(EntityType.Project, 1, "Apollo");
        private static readonly List<ItemUpdatedEventArgs<NewRecordingEventArgs>> m_events = new List<ItemUpdatedEventArgs<NewRecordingEventArgs>>();
        private readonly Server m_server = new Server();
    }
}
