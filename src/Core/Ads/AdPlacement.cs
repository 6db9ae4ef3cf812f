/*
 * Holds one ad placement's name together with the reward name and amount it grants; values are set
 * only in the constructor and read back through the getters.
 */
namespace Core.Ads
{
    public class AdPlacement
    {
        private string rewardName;
        private int rewardAmount;

        private string placementName;

        public AdPlacement(string placementName, string rewardName, int rewardAmount)
        {
            this.placementName = placementName;
            this.rewardName = rewardName;
            this.rewardAmount = rewardAmount;
        }

        public string getRewardName()
        {
            return rewardName;
        }

        public int getRewardAmount()
        {
            return rewardAmount;
        }

        public string getPlacementName()
        {
            return placementName;
        }

        public override string ToString()
        {
            // Joins the three values with " : ", so a placement "Home" that grants 10 of "Coins"
            // prints as "Home : Coins : 10".
            return placementName + " : " + rewardName + " : " + rewardAmount;
        }

    }

}
