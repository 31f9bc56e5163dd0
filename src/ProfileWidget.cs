/*
 * Refreshes a profile display. It copies the current profile name onto the button, then has each
 * of the five managers refresh and clears that manager's m_NeedsUpdating flag.
 */
using UnityEngine;

public class ProfileWidget : MonoBehaviour
{
	public ItemsManager m_ItemsManager;
	public PlayTimeManager m_PlayTimeManager;
	public MoneyManager m_MoneyManager;
	public ComicPagesManager m_ComicPagesManager;
	public StagesCompletedManager m_StagesManager;
	
	public Button m_ProfileButton;

	public void UpdateData()
	{
		m_ProfileButton.m_ProfileName = GameData.Instance.m_ProfileName;
		
		m_ItemsManager.UpdateItems();
		// Each flag is cleared right after its refresh, so any pending request counts as served by
		// this call.
		m_ItemsManager.m_NeedsUpdating = false;
		
		m_PlayTimeManager.UpdatePlayTime();
		m_PlayTimeManager.m_NeedsUpdating = false;
		
		m_MoneyManager.UpdateMoney();
		m_MoneyManager.m_NeedsUpdating = false;
		
		m_ComicPagesManager.UpdateComicPages();
		m_ComicPagesManager.m_NeedsUpdating = false;

		m_StagesManager.UpdateStages();
		m_StagesManager.m_NeedsUpdating = false;
	}
}
