/*
 * Dictionary key pairing an id with a type; both are fixed at construction, so the hash never
 * changes while the key sits in a dictionary. Equality needs identical runtime types and both
 * values equal.
 */
using System;

namespace Caltavex.Backend.Server.Policy
{
    public class IdToPoliciesCacheKey
    {
        public IdToPoliciesCacheKey(uint id, uint type)
        {
            _id = id;
            _type = type;
        }

        public uint Id
        {
            get { return _id; }
        }

        public uint Type
        {
            get { return _type; }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            if (GetType() != obj.GetType())
                return false;

            IdToPoliciesCacheKey key = obj as IdToPoliciesCacheKey;
            return key._id == _id && key._type == _type;
        }

        public override int GetHashCode()
        {
                // XOR of the two values: (3, 3) and (5, 5) both hash to 0, so Equals still has to
                // tell them apart.
                return _id.GetHashCode() ^ _type.GetHashCode();
        }

        #region Fields

        private uint _id;
        private uint _type;

        #endregion
    }
}
