// Stand-in for the Soomla store's item reward (Soomla.Store.VirtualItemReward).
using Soomla;

namespace Soomla.Store
{
    public class VirtualItemReward : Reward
    {
        public string AssociatedItemId;
        public int Amount;

        public VirtualItemReward(string id, string name, string associatedItemId, int amount)
            : base(id, name)
        {
            AssociatedItemId = associatedItemId;
            Amount = amount;
        }

        protected override bool giveInner()
        {
            StoreInventory.GiveItem(AssociatedItemId, Amount);
            return true;
        }
    }
}
