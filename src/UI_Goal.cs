/*
 * Builds two scrolling achievement lists, main and sub, from the achievement config, and shows
 * progress for the selected tab. Setup must run once first. It creates one UI_Goal_Item for each
 * main or sub achievement, numbers the items within their group and records their ids in config
 * order. Open refreshes every item, recounts the player's achievements by type and, with the
 * tutorial flag, selects the tab of the newest achievement and shrinks its view. OnEnable starts
 * OpenProcess, which waits several frame ends, then scrolls to the newest achievement and moves
 * the effect onto its item. m_IsOpenWithTuto and m_LatestAchieveme carry state from Open into that
 * coroutine and into OnClickTutoBox.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using static Refer;
using System.Collections.Generic;

public class UI_Goal : MonoBehaviour {
    public const string ITEMPATH = GameApplication.Path.PATH_PREFAB_MENU_ROOT + "UI_GoalItem";

    [SerializeField]
    private Text m_AchieveProgress;
    [SerializeField]
    private Text m_Talk;
    [SerializeField]
    private UI_TabSelector m_TabSelector;

    [SerializeField]
    private Transform m_MainAchievementParent;
    [SerializeField]
    private ScrollRect m_MainScrollRect;
    [SerializeField]
    private Scrollbar m_MainAchievementScroll;

    [SerializeField]
    private ScrollRect m_SubScrollRect;
    [SerializeField]
    private Transform m_SubAchievementParent;
    [SerializeField]
    private Scrollbar m_SubAchievementScroll;

    [SerializeField]
    private ParticleSystem m_NewGoalEffect1;
    [SerializeField]
    private ParticleSystem m_NewGoalEffect2;
    [SerializeField]
    private GameObject m_AnchorTuto;

    private const float ITEM_HEIGH = 100f;

    /// <summary>
    /// Setup increments these counts, so they double as each item's 1-based number within its group
    /// and as the totals shown as progress.
    /// </summary>
    private int m_TotalMTypeGoal = 0;
    private int m_TotalSTypeGoal = 0;
    private int m_AchieveMGoalNum;
    private int m_AchieveSGoalNum;
    /// <summary>
    /// Only OpenWithTuto sets this; OpenProcess and OnClickTutoBox read it.
    /// </summary>
    private AchievementDataConfig.Data m_LatestAchieveme;

    private List<UI_Goal_Item> m_GoalItems = new List<UI_Goal_Item>();
    /// <summary>
    /// These lists keep config order, and OpenProcess uses an id's position in them to pick the
    /// scroll value.
    /// </summary>
    private List<int> m_MainAchievementIds = new List<int>();
    private List<int> m_SubAchievementIds = new List<int>();

    private bool m_IsOpenWithTuto;

    public void Setup() {
        foreach (AchievementDataConfig.Data v in ConfigManager.I.AchievementDataConfig.list) {
            UI_Goal_Item item = null;
            int index = 0;

            switch (v.type) {
                case GoalType.MSTYPE:
                    item = Singleton<GameApplication>.I.InitiateWithParent<UI_Goal_Item>(ITEMPATH, m_MainAchievementParent);
                    m_TotalMTypeGoal++;
                    index = m_TotalMTypeGoal;

                    m_MainAchievementIds.Add(v.id);
                    break;
                case GoalType.SBTYPE:
                    item = Singleton<GameApplication>.I.InitiateWithParent<UI_Goal_Item>(ITEMPATH, m_SubAchievementParent);
                    m_TotalSTypeGoal++;
                    index = m_TotalSTypeGoal;

                    m_SubAchievementIds.Add(v.id);
                    break;
                // No item is created for NONETYPE or for any other type.
                case GoalType.NONETYPE:
                default:
                    break;
            }

            if (item != null) {
                item.Setup(index, v);
                m_GoalItems.Add(item);
            }
        }
        m_TabSelector.OnTabChange = OnTabChange;
    }

    public void Open(bool withTuto = false) {

        foreach (UI_Goal_Item item in m_GoalItems) {
            item.Open();
        }

        m_AchieveMGoalNum = 0;
        m_AchieveSGoalNum = 0;

        // The type of each id the player holds is looked up in the config, and ids of any other
        // type add to neither count.
        Singleton<GameApplication>.I.Player.achievements.ForEach((ache) => {
            AchievementDataConfig.Data achievementData = ConfigManager.I.AchievementDataConfig.GetData(ache);
            if (achievementData.type.Equals(GoalType.MSTYPE)) {
                m_AchieveMGoalNum++;
            }
            else if (achievementData.type.Equals(GoalType.SBTYPE)) {
                m_AchieveSGoalNum++;
            }
        });

        RefreshAchievementInfo();
        // Both views are reset to the full 485 height, and OpenWithTuto may shrink one of them
        // afterwards.
        m_MainScrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(510, 485);
        m_SubScrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(510, 485);

        m_IsOpenWithTuto = withTuto;
        if (withTuto) {
            OpenWithTuto();
        }
        else {
            m_NewGoalEffect1.Stop();
            m_NewGoalEffect2.Stop();
            m_AnchorTuto.SetActive(false);
        }
    }

    private void OnEnable() {
        StartCoroutine(OpenProcess());
    }

    private void OpenWithTuto() {
        // This requires the player to have at least one achievement, because the last entry is
        // taken as the newest.
        int currentAchievementId = Singleton<GameApplication>.I.Player.achievements[(Singleton<GameApplication>.I.Player.achievements.Count - 1)];
        m_LatestAchieveme = ConfigManager.I.AchievementDataConfig.GetData(currentAchievementId);
        m_AnchorTuto.SetActive(true);
        if (m_LatestAchieveme.type.Equals(GoalType.MSTYPE)) {
            // The newest achievement's view is shrunk to 210 high while the tutorial anchor is
            // shown, and its tab is selected (0 for main, 1 for sub).
            m_MainScrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(510, 210);
            m_TabSelector.SelectItem(0);
        }
        else {
            m_SubScrollRect.GetComponent<RectTransform>().sizeDelta = new Vector2(510, 210);
            m_TabSelector.SelectItem(1);
        }
    }

    IEnumerator OpenProcess() {
        // The coroutine reads m_IsOpenWithTuto only after three frame ends, so an Open that runs
        // after enabling in the same frame has already set it.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        if (m_IsOpenWithTuto) {

            int lastestAchievementId = Singleton<GameApplication>.I.Player.achievements[Singleton<GameApplication>.I.Player.achievements.Count - 1];
            int index = 0;
            if (m_LatestAchieveme.type.Equals(GoalType.MSTYPE)) {
                // For example, with 10 main goals moveLength is 8. An index of 4 gives t = 0.5 and
                // a scroll value of 0.5, while index 9 is clamped to 8 and gives 0, the bottom. An
                // id that is not found gives -1, which is clamped to 0, the top.
                int moveLength = m_MainAchievementIds.Count - 2;
                index = m_MainAchievementIds.IndexOf(lastestAchievementId);
                index = Mathf.Clamp(index, 0, moveLength);
                m_MainAchievementScroll.value = Mathf.Lerp(1, 0, (float)index / (float)moveLength);
            }
            else {
                int moveLength = m_SubAchievementIds.Count - 2;
                index = m_SubAchievementIds.IndexOf(lastestAchievementId);
                index = Mathf.Clamp(index, 0, moveLength);
                m_SubAchievementScroll.value = Mathf.Lerp(1, 0, (float)index / (float)moveLength);
            }

            // These waits let the scroll change move the items before the item's position is read.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            UI_Goal_Item lastestAchievementItem = m_GoalItems.Find((UI_Goal_Item g) => g.Data.id == lastestAchievementId);

            Vector3 position = m_NewGoalEffect1.transform.localPosition;
            // The item's world position is converted into the effect parent's space, and only y is
            // copied, so the effect lines up with the row.
            position.y = m_NewGoalEffect1.transform.parent.InverseTransformPoint(lastestAchievementItem.transform.position).y;

            m_NewGoalEffect1.transform.localPosition = position;
            m_NewGoalEffect1.Play();

        }
    }

    /// <summary>
    /// Opens the story of the newest achievement's type, at the player's unlocked story index for
    /// that type.
    /// </summary>
    public void OnClickTutoBox() {
        if (m_LatestAchieveme.type.Equals(GoalType.MSTYPE)) {
            UI_InGame.Instance.ViewStory(ConfigManager.I.StroyDataConfig.GetStoryByIndex(Singleton<GameApplication>.I.Player.unLockMainStoryIndex, StoryType.MAIN_STORY));
        }
        else {
            UI_InGame.Instance.ViewStory(ConfigManager.I.StroyDataConfig.GetStoryByIndex(Singleton<GameApplication>.I.Player.unLockSubStoryIndex, StoryType.SUB_STORY));
        }
    }
    private void OnTabChange(UI_TabItem item) {
        RefreshAchievementInfo();
    }

    private void RefreshAchievementInfo() {
        // The tab is chosen by its GameObject name, and any other name leaves the text unchanged.
        switch (m_TabSelector.CurrentTab.gameObject.name) {
            case "Main Goal":
                // The total is padded to two digits, so 3 of 5 shows "3/05".
                m_AchieveProgress.text = string.Format("{0:D1}/{1:D2}", m_AchieveMGoalNum, m_TotalMTypeGoal);
                m_AchieveProgress.color = new Color(1, 0.3f, 0.23f, 1);
                break;
            case "Sub Goal":
                m_AchieveProgress.text = string.Format("{0:D1}/{1:D2}", m_AchieveSGoalNum, m_TotalSTypeGoal);
                m_AchieveProgress.color = new Color(0.28f, 0.7f, 0.2f, 1);
                break;
        }
    }

}
