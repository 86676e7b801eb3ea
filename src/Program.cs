/*
 * Runs one association from the command line: args[0] is the entity as Type:Id:Name, args[1] its
 * parent in the same form or "-" for none, and each further argument a recording as Id:Name. Main
 * sets the login user and main form, creates a RecordingAction and registers a handler that prints
 * the names of the items in each ItemUpdated event, all before raising Associate, so that updates
 * raised while Associate is handled reach the console.
 */
using System;
using System.Linq;
using System.Windows.Forms;

//
using log4net.Config;
//
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Default.EventArgs;
using PELDEBEX.Client.Framework.Recording.Action;
using PELDEBEX.Client.Framework.Recording.Action.EventArgs;
using PELDEBEX.Client.Recording.Action;
using CommonObj = PELDEBEX.ServerCluster.Common;
using RecordingObj = PELDEBEX.ServerCluster.Recording;

namespace PELDEBEX.Client
{
    /// <summary>
    /// Starts the client: links the recordings given on the command line to an entity.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            BasicConfigurator.Configure();
            // Sign-in stand-in: a fixed login user.
            Global.Global.LoginUserId = 1;
            Global.Global.FrmMain = new Form();
            new RecordingAction();
            ModuleInfoCollection.DefaultModule.AddHandler("Default.EventKeys.ItemUpdated", (key, sender, e) =>
            {
                foreach (NewRecordingEventArgs item in ((ItemUpdatedEventArgs<NewRecordingEventArgs>)e).Items)
                    Console.WriteLine(item.Recording.Name);
                return null;
            });
            // A split count of 2 keeps colons in the name, so "12:Take:2" gives id 12 and name
            // "Take:2"; the id is used as both recording id and item id.
            NewRecordingEventArgs[] recordings = args.Skip(2).Select(a => a.Split(new[] { ':' }, 2)).Select(p =>
                new NewRecordingEventArgs(new RecordingObj.Recording(int.Parse(p[0]), p[1]), int.Parse(p[0]),
                    CommonObj.ItemDirection.LeftToRight, false, false)).ToArray();
            ModuleInfoCollection.DefaultModule.RaiseSupportedEvent(EventKeys.Associate, null,
                new AssociateEventArgs(ParseEntity(args[0]), args[1] == "-" ? null : ParseEntity(args[1]), recordings));
        }

        // Reads an entity given as Type:Id:Name.
        private static Entity ParseEntity(string text)
        {
            // The limit of 3 lets a name hold colons; an unknown type name makes Enum.Parse throw.
            string[] parts = text.Split(new[] { ':' }, 3);
            return new Entity((CommonObj.EntityType)Enum.Parse(typeof(CommonObj.EntityType), parts[0]),
                int.Parse(parts[1]), parts[2]);
        }
    }
}
