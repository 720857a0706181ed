public class FinancialHelper : Singleton<FinancialHelper>
{
    /// <summary>
    /// Adds gems that were not bought, such as a watched video's, and saves them.
    /// </summary>
    public void AddPlayerGems_NoPurchase(int gems)
    {
        GameData.SingleInstance.CurrentUserPref.Gems += gems;
        IOManager.SingleInstance.SaveUserPref(GameData.SingleInstance.CurrentUserPref);
    }
}
