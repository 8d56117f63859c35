/*
 * Orders information items by ascending ID, comparing only their ID values.
 */
using System.Collections.Generic;

namespace Assets.Scripts.XMLEntities
{
    public class InformationItemById : Comparer<InformationItem>
    {
        public InformationItemById() { }

        public override int Compare(InformationItem x, InformationItem y)
        {
            return x.ID.CompareTo(y.ID);
        }
    }
}
