using System.Collections.Generic;

//
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Default.Types;
using CommonObj = PELDEBEX.ServerCluster.Common;
using RecordingObj = PELDEBEX.ServerCluster.Recording;

namespace PELDEBEX.Client.Framework.Default.Types
{
    /// <summary>
    /// Defines the kinds of item update.
    /// </summary>
    public enum ItemUpdatedType
    {
        Insert
    }
}

namespace PELDEBEX.Client.Framework.Default.EventArgs
{
    /// <summary>
    /// Carries the updated items and the kind of update.
    /// </summary>
    public class ItemUpdatedEventArgs<T> : System.EventArgs
    {
        public ItemUpdatedEventArgs(IList<T> items, ItemUpdatedType updatedType)
        {
            Items = items;
            UpdatedType = updatedType;
        }

        public IList<T> Items { get; }
        public ItemUpdatedType UpdatedType { get; }
    }
}

namespace PELDEBEX.Client.Framework.Recording.Action.EventArgs
{
    /// <summary>
    /// Asks to link recordings to an entity and its parent.
    /// </summary>
    public class AssociateEventArgs : System.EventArgs
    {
        public AssociateEventArgs(IEntityItem entity, IEntityItem parent, NewRecordingEventArgs[] recordings)
        {
            Entity = entity;
            Parent = parent;
            Recordings = recordings;
        }

        public IEntityItem Entity { get; }
        public IEntityItem Parent { get; }
        public NewRecordingEventArgs[] Recordings { get; }
    }

    /// <summary>
    /// Represents a recording in the user's new items.
    /// </summary>
    public class NewRecordingEventArgs : System.EventArgs
    {
        public NewRecordingEventArgs(RecordingObj.Recording recording, int itemId,
            CommonObj.ItemDirection itemDirection, bool isKnown, bool isRead)
        {
            Recording = recording;
            ItemId = itemId;
            ItemDirection = itemDirection;
            IsKnown = isKnown;
            IsRead = isRead;
        }

        public RecordingObj.Recording Recording { get; }
        public int ItemId { get; }
        public CommonObj.ItemDirection ItemDirection { get; }
        public bool IsKnown { get; set; }
        public bool IsRead { get; }
    }
}
