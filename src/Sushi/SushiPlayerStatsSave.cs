/*
 * Save pack of the sushi player stats; after load it hands them back to the running stats, and once
 * every pack has loaded it brings the unlocks back in line with the loaded level.
 */
namespace Sushi
{
    public class SushiPlayerStatsSave : ISavePack, ILoadActionsHandler
    {
        public int currentLevel;
        public int totalExp;
        public int accumulatedExp;
        public MasteryBelt achievedMastery;
        public int gachaPoints;
        /// <summary>
        /// The accumulated coins, not the 0–1 progress.
        /// </summary>
        public int guaranteedPrizeProgress;
        public int perkPoints;

        public SushiPlayerStatsSave Set(SushiPlayerStats stats)
        {
            currentLevel = stats.CurrentLevel;
            totalExp = stats.TotalExp;
            accumulatedExp = stats.AccumulatedExp;
            achievedMastery = stats.AchievedBelt;
            gachaPoints = stats.GachaPoints;
            guaranteedPrizeProgress = stats.GuaranteedPrizeAccumulatedCoins;
            perkPoints = stats.PerkPoints;
            return this;
        }

        public void AfterLoad()
        {
            Game.CurrentSushiGameService.PlayerStats.SetDataFromSave(this);
        }

        public void HandleAfterLoadAll()
        {
            ProgressionIntegrityMethods.RestoreProgressionIntegrity();
        }
    }
}
