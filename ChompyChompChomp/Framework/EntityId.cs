/*
 * Identifies an entity with a sequential integer and remembers the entity component that created
 * it, so DestroyEntity can send destruction back to that owner. Equality, the operators and
 * hashing use only the integer, so two ids with the same number compare equal whatever their
 * owners.
 */
using System;

namespace LorlaZa.ChompyChompChomp.Framework
{
    struct EntityId : IEquatable<EntityId>
    {
        #region Fields and Properties

        static int lastId;

        internal readonly int Id;
        readonly EntityComponent owner;

        #endregion

        #region Constructor

        EntityId(int id, EntityComponent owner)
        {
            Id = id;
            this.owner = owner;
        }

        #endregion

        #region Internal Methods

        internal static EntityId Create(EntityComponent owner)
        {
            // The pre-increment makes the first id after Reset 1, so the default value, with Id 0,
            // is never handed out.
            return new EntityId(++lastId, owner);
        }

        internal static void Reset()
        {
            // After this, numbering restarts, so ids created earlier can equal new ones.
            lastId = 0;
        }

        internal void DestroyEntity()
        {
            // A default EntityId has a null owner, so calling this on it throws
            // NullReferenceException.
            owner.Destroy(this);
        }

        #endregion

        #region Equality

        public bool Equals(EntityId other)
        {
            return Id == other.Id;
        }

        public override bool Equals(object obj)
        {
            return obj is EntityId && Equals((EntityId)obj);
        }

        public override int GetHashCode()
        {
            return Id;
        }

        public static bool operator ==(EntityId left, EntityId right)
        {
            return left.Id == right.Id;
        }

        public static bool operator !=(EntityId left, EntityId right)
        {
            return left.Id != right.Id;
        }

        #endregion
    }
}
