// Stand-in for the PELDEBEX server cluster, which can't be had here: the types that the client
// uses and its two tables, kept in memory for the run.
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Common
{
    /// <summary>
    /// Defines the entity types.
    /// </summary>
    public enum EntityType
    {
        Project,
        Person
    }

    /// <summary>
    /// Defines the item types.
    /// </summary>
    public enum ItemType
    {
        Recording
    }

    /// <summary>
    /// Defines the directions of a relation.
    /// </summary>
    public enum ItemDirection
    {
        LeftToRight
    }

    /// <summary>
    /// Represents a link from an entity to an item.
    /// </summary>
    public class ItemRelation
    {
        public ItemRelation(EntityType leftType, int leftId, ItemType rightType, int rightId, ItemDirection direction)
        {
            LeftType = leftType;
            LeftId = leftId;
            RightType = rightType;
            RightId = rightId;
            Direction = direction;
        }

        public EntityType LeftType { get; }
        public int LeftId { get; }
        public ItemType RightType { get; }
        public int RightId { get; }
        public ItemDirection Direction { get; }
    }

    /// <summary>
    /// Represents a user's row for a new item.
    /// </summary>
    public class ItemNew
    {
        public ItemNew(int userId, ItemType itemType, int itemId, ItemDirection direction, bool isKnown, bool isRead)
        {
            UserId = userId;
            ItemType = itemType;
            ItemId = itemId;
            Direction = direction;
            IsKnown = isKnown;
            IsRead = isRead;
        }

        public int UserId { get; }
        public ItemType ItemType { get; }
        public int ItemId { get; }
        public ItemDirection Direction { get; }
        public bool IsKnown { get; }
        public bool IsRead { get; }
    }

    /// <summary>
    /// Represents the relation table.
    /// </summary>
    public class ItemRelationDB : List<ItemRelation>
    {
        public bool Contains(EntityType leftType, int leftId, ItemType rightType, int rightId, ItemDirection direction)
        {
            return Exists(r => r.LeftType == leftType && r.LeftId == leftId && r.RightType == rightType
                && r.RightId == rightId && r.Direction == direction);
        }

        public void Insert(ItemRelation relation)
        {
            Add(relation);
        }
    }

    /// <summary>
    /// Represents the new-item table, a row for each user and item.
    /// </summary>
    public class ItemNewDB : List<ItemNew>
    {
        public void Update(ItemNew row)
        {
            RemoveAll(r => r.UserId == row.UserId && r.ItemType == row.ItemType && r.ItemId == row.ItemId);
            Add(row);
        }
    }
}

namespace PELDEBEX.ServerCluster
{
    /// <summary>
    /// Represents the server and its tables.
    /// </summary>
    public class Server
    {
        public Common.ItemRelationDB ItemRelationDB { get; } = new Common.ItemRelationDB();
        public Common.ItemNewDB ItemNewDB { get; } = new Common.ItemNewDB();
    }
}

namespace PELDEBEX.ServerCluster.Recording
{
    /// <summary>
    /// Represents a recording.
    /// </summary>
    public class Recording
    {
        public Recording(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }
        public string Name { get; }
    }
}
