using PELDEBEX.Client.Language;
using CommonObj = PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.Client.Framework.Business
{
    /// <summary>
    /// Represents an item of an entity type.
    /// </summary>
    public interface IEntityItem
    {
        CommonObj.EntityType EntityType { get; }
        int Id { get; }
        string Name { get; }
    }

    /// <summary>
    /// Represents an entity of the client.
    /// </summary>
    public class Entity : IEntityItem
    {
        public Entity(CommonObj.EntityType entityType, int id, string name)
        {
            EntityType = entityType;
            Id = id;
            Name = name;
        }

        public CommonObj.EntityType EntityType { get; }
        public int Id { get; }
        public string Name { get; }

        /// <summary>
        /// Gets the name of an entity type from the language texts.
        /// </summary>
        public static string GetCurrentEntityName(CommonObj.EntityType entityType, bool singular, bool capital)
        {
            string name = LanguageService.GetString("Entity." + entityType + (singular ? "" : ".Plural"));
            return capital ? char.ToUpper(name[0]) + name.Substring(1) : name;
        }
    }
}
