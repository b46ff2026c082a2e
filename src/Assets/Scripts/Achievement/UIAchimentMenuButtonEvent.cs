/*
 * Drives an achievement panel with two tabs. The all tab shows one row per display group with that
 * group's lowest unclaimed tier. The mine tab shows one row per group of achievements listed in
 * the save data's finished list, and clicking a row equips its title. Init splits the config list
 * into sumKindList and builds the rows. OnEnable adds newly owned rows, re-sorts groups by
 * progress and redraws rows by index, and claiming removes a group's front entry and locks it. A
 * separate path records each group's next unmet tier, later finds tiers reached since, and shows,
 * grants and removes up to three of them in a popup.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Rows in both tabs are found again by GameObject name: all-tab rows carry their group index and
/// mine-tab rows the id of the achievement they show. Config lookups index achievementConfigs by id
/// minus one.
/// </summary>
public class UIAchimentMenuButtonEvent : MonoBehaviour, IPointerClickHandler, IEventSystemHandler
{
		/// <summary>
		/// Prefab cloned once per group for the all tab in Init.
		/// </summary>
		public GameObject achimentRowObj;

		/// <summary>
		/// Prefab cloned when the first owned achievement of a display group is met in
		/// ShowMineAchimet.
		/// </summary>
		public GameObject achimentRowMineObj;

		/// <summary>
		/// Title displays redrawn with the equipped achievement in Init and after each equip click.
		/// </summary>
		public Transform[] achimentArray;

		private Transform AllContent;

		/// <summary>
		/// Working group while Init splits the configs; it is appended when the loop reaches the
		/// final config.
		/// </summary>
		private List<AchievementConfig> kindList = new List<AchievementConfig>();

		/// <summary>
		/// One list per display group of configs not yet locked, in config order. Entry 0 is the
		/// next tier to claim and is removed when claimed. KindListSort reorders the groups, and
		/// group i is drawn into child i of AllContent.
		/// </summary>
		private List<List<AchievementConfig>> sumKindList = new List<List<AchievementConfig>>();

		/// <summary>
		/// Rows created in Init, one per group; after the first IsNewAllAchi they are the children
		/// of AllContent.
		/// </summary>
		private List<GameObject> allObjList = new List<GameObject>();

		private List<GameObject> mineObjList = new List<GameObject>();

		/// <summary>
		/// Only read while Init splits configs into consecutive runs.
		/// </summary>
		private int currentDisplayGroup;

		private Transform allButton;

		private Transform mineButton;

		private Transform MineContent;

		private Scrollbar mineSb;

		/// <summary>
		/// Display group to owned configs; once a group holds more than one entry its list is
		/// sorted by id.
		/// </summary>
		private Dictionary<int, List<AchievementConfig>> mineAchievementDir = new Dictionary<int, List<AchievementConfig>>();

		private float mineSbValue;

		private GameObject allTrueImage;

		private GameObject mineTrueImage;

		private GameObject allFalseImage;

		private GameObject mineFalseImage;

		private GameObject allNewImage;

		private GameObject mineNewImage;

		/// <summary>
		/// Parallel to sumKindList: per group, the index of the first entry still below target when
		/// InitTheGameNewAchiment ran, or -1. IsTheGameGetNewAchiment overwrites it with the
		/// highest reached entry.
		/// </summary>
		private List<int> theGameAchimetList = new List<int>();

		/// <summary>
		/// Group indices whose recorded tier was reached since the baseline, at most three.
		/// </summary>
		private List<int> ShowTheGameAchimentList = new List<int>();

		public Transform newAchimentMenuContent;

		[HideInInspector]
		public int DailyFreeLotteryCD;

		public GameObject newAchimentObj;

		/// <summary>
		/// Mine-tab row currently marked with its Icon as the equipped title.
		/// </summary>
		private GameObject itemObj;

		public void Init()
		{
				AllContent = base.transform.Find("AllAchimentScroll View").Find("Viewport").Find("Content");
				MineContent = base.transform.Find("MineAchimentScroll View").Find("Viewport").Find("Content");
				allButton = base.transform.Find("BackgroundImage").Find("AllImage");
				mineButton = base.transform.Find("BackgroundImage").Find("MineImage");
				mineSb = MineContent.parent.parent.Find("Scrollbar Vertical").GetComponent<Scrollbar>();
				allTrueImage = allButton.Find("AllTrue").gameObject;
				allFalseImage = allButton.Find("AllFalse").gameObject;
				mineFalseImage = mineButton.Find("MineFalse").gameObject;
				mineTrueImage = mineButton.Find("MineTrue").gameObject;
				allNewImage = allButton.Find("NewImage").gameObject;
				mineNewImage = mineButton.Find("NewImage").gameObject;
				// Seeds the split with the first config's group, so the first run needs no switch.
				currentDisplayGroup = TSingleton<Global>.Singleton.configManager.achievementConfigs[0].displaygroup;
				// Achievement 28 is locked and equipped when the save data does not yet have it
				// locked.
				if (!TSingleton<Global>.Singleton.saveManager.IsAchievementLocked(28))
				{
						TSingleton<Global>.Singleton.saveManager.SetAchievementLock(28);
						TSingleton<Global>.Singleton.saveManager.playerData.achievement_equiped = 28;
				}
				foreach (Transform t in achimentArray)
				{
						// Config ids are one-based, so id n sits at index n-1.
						ShowTitle(t, TSingleton<Global>.Singleton.configManager.achievementConfigs[TSingleton<Global>.Singleton.saveManager.playerData.achievement_equiped - 1]);
				}
				// Locked configs are skipped, and a change of displaygroup between unlocked
				// configs closes the current run. Groups come from consecutive runs, so a group
				// interrupted by another yields two lists. A group whose configs are all locked
				// gets no list. If the first unlocked config differs from the seed group, an empty
				// list is pushed first.
				for (int i = 0; i < TSingleton<Global>.Singleton.configManager.achievementConfigs.Count; i++)
				{
						if (!TSingleton<Global>.Singleton.saveManager.IsAchievementLocked(TSingleton<Global>.Singleton.configManager.achievementConfigs[i].id))
						{
								if (TSingleton<Global>.Singleton.configManager.achievementConfigs[i].displaygroup != currentDisplayGroup)
								{
										currentDisplayGroup = TSingleton<Global>.Singleton.configManager.achievementConfigs[i].displaygroup;
										sumKindList.Add(kindList);
										kindList = new List<AchievementConfig>();
										kindList.Add(TSingleton<Global>.Singleton.configManager.achievementConfigs[i]);
								}
								else
								{
										kindList.Add(TSingleton<Global>.Singleton.configManager.achievementConfigs[i]);
								}
						}
						// Runs at the final index whether or not that config was locked, closing
						// the open run.
						if (i == TSingleton<Global>.Singleton.configManager.achievementConfigs.Count - 1)
						{
								sumKindList.Add(kindList);
						}
				}
				// Rows are only created here; IsNewAllAchi parents them under AllContent.
				for (int k = 0; k < sumKindList.Count; k++)
				{
						GameObject row = UnityEngine.Object.Instantiate(achimentRowObj);
						allObjList.Add(row);
				}
				// Called to build the all-tab rows; its result is ignored here.
				IsNewAllAchi();
				// Baseline for the end-of-game popup.
				InitTheGameNewAchiment();
				InitScrollItemAnimation();
		}

		private void InitScrollItemAnimation()
		{
				base.transform.Find("AllAchimentScroll View").gameObject.AddComponent<UIAchievementScrollViewItemAnimation>();
				base.transform.Find("MineAchimentScroll View").gameObject.AddComponent<UIAchievementScrollViewItemAnimation>();
		}

		private void OnEnable()
		{
				// Picks up achievements locked since the last opening; existing rows are kept.
				ShowMineAchimet();
				UIPanelSwitch.instan.goldObj.SetActive(true);
				// Sorting before the redraw makes rows show groups in the new progress order.
				KindListSort();
				if (IsNewAllAchi())
				{
						allNewImage.SetActive(true);
				}
				else
				{
						allNewImage.SetActive(false);
				}
				ShowMineNewImage();
				// Scrolls to the equipped row after a 0.02 second delay through Invoke.
				Invoke("ShowEquipAchiment", 0.02f);
		}

		/// <summary>
		/// Bubble sort of groups by descending progress of their front entry, count divided by
		/// target. For example, 5/5 = 1.0 moves ahead of 3/10 = 0.3. Pairs where either group is
		/// empty are never swapped, so empty groups stay in place and no group passes them.
		/// </summary>
		private void KindListSort()
		{
				for (int i = 0; i < sumKindList.Count - 1; i++)
				{
						for (int j = 0; j < sumKindList.Count - 1 - i; j++)
						{
								if (sumKindList[j].Count > 0 && sumKindList[j + 1].Count > 0)
								{
										if ((float)TSingleton<Global>.Singleton.saveManager.GetAchievementCount(sumKindList[j][0].id) / (float)sumKindList[j][0].target < (float)TSingleton<Global>.Singleton.saveManager.GetAchievementCount(sumKindList[j + 1][0].id) / (float)sumKindList[j + 1][0].target)
										{
												List<AchievementConfig> value = sumKindList[j];
												sumKindList[j] = sumKindList[j + 1];
												sumKindList[j + 1] = value;
										}
								}
						}
				}
		}

		/// <summary>
		/// Writes every group into its row, then reports whether any visible row has a full slider,
		/// meaning its front tier can be claimed.
		/// </summary>
		public bool IsNewAllAchi()
		{
				// On the first call the rows come from allObjList and are parented here;
				// afterwards the existing children are redrawn by index.
				if (AllContent.childCount == 0)
				{
						for (int i = 0; i < sumKindList.Count; i++)
						{
								ShowAllAchiment(i, allObjList[i]);
						}
				}
				else
				{
						for (int j = 0; j < sumKindList.Count; j++)
						{
								ShowAllAchiment(j, AllContent.GetChild(j).gameObject);
						}
				}
				// Hidden rows belong to empty groups and are ignored.
				for (int k = 0; k < allObjList.Count; k++)
				{
						Slider slider = allObjList[k].transform.Find("Image").Find("CompletedSlider").GetComponent<Slider>();
						if (allObjList[k].activeSelf && slider.value >= slider.maxValue)
						{
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// Records, for each group, the first entry whose count is below its target, or -1 when
		/// every entry has reached it or the group is empty. For example, counts/targets 10/10,
		/// 3/20, 0/50 give 1. Exactly one value is added per group, keeping the list parallel to
		/// sumKindList.
		/// </summary>
		public void InitTheGameNewAchiment()
		{
				theGameAchimetList = new List<int>();
				for (int i = 0; i < sumKindList.Count; i++)
				{
						for (int j = 0; j < sumKindList[i].Count; j++)
						{
								if (TSingleton<Global>.Singleton.saveManager.GetAchievementCount(sumKindList[i][j].id) < TSingleton<Global>.Singleton.configManager.achievementConfigs[sumKindList[i][j].id - 1].target)
								{
										theGameAchimetList.Add(j);
										break;
								}
								if (j == sumKindList[i].Count - 1)
								{
										theGameAchimetList.Add(-1);
								}
						}
						if (sumKindList[i].Count == 0)
						{
								theGameAchimetList.Add(-1);
						}
				}
		}

		/// <summary>
		/// Compares current counts with the baseline. From the recorded index the walk skips
		/// forward while entries are reached; j may equal Count, which ends the walk past the last
		/// entry. If the recorded entry itself is still short, the group is skipped. Otherwise the
		/// index moves to the last reached entry and the group is listed. For example, with
		/// baseline 1, entries 1 and 2 reached and entry 3 not, j stops at 3 and the index becomes
		/// 2.
		/// </summary>
		public bool IsTheGameGetNewAchiment()
		{
				ShowTheGameAchimentList = new List<int>();
				for (int i = 0; i < sumKindList.Count; i++)
				{
						if (theGameAchimetList[i] != -1)
						{
								for (int j = theGameAchimetList[i]; j <= sumKindList[i].Count; j++)
								{
										if (j < sumKindList[i].Count && TSingleton<Global>.Singleton.saveManager.GetAchievementCount(sumKindList[i][j].id) >= TSingleton<Global>.Singleton.configManager.achievementConfigs[sumKindList[i][j].id - 1].target)
										{
												continue;
										}
										if (j == theGameAchimetList[i])
										{
												break;
										}
										theGameAchimetList[i] = j - 1;
										ShowTheGameAchimentList.Add(i);
										break;
								}
								// The scan stops once three groups are listed.
								if (ShowTheGameAchimentList.Count == 3)
								{
										break;
								}
						}
				}
				return ShowTheGameAchimentList.Count != 0;
		}

		/// <summary>
		/// Fills one popup item per listed group with the tier at its updated index. Items are
		/// created only when the content has fewer children than needed.
		/// </summary>
		public void ShowTheGameNewAchimet()
		{
				for (int i = 0; i < ShowTheGameAchimentList.Count; i++)
				{
						if (newAchimentMenuContent.childCount < i + 1)
						{
								GameObject item = UnityEngine.Object.Instantiate(newAchimentObj);
								item.transform.parent = newAchimentMenuContent;
								item.transform.localScale = Vector3.one;
						}
						newAchimentMenuContent.GetChild(i).Find("BonusText").GetComponent<Text>().text = sumKindList[ShowTheGameAchimentList[i]][theGameAchimetList[ShowTheGameAchimentList[i]]].diamond.ToString();
						newAchimentMenuContent.GetChild(i).Find("Image").Find("CompletedSlider").GetComponent<Slider>()
								.maxValue = sumKindList[ShowTheGameAchimentList[i]][theGameAchimetList[ShowTheGameAchimentList[i]]].target;
						newAchimentMenuContent.GetChild(i).Find("Image").Find("CompletedSlider").GetComponent<Slider>()
								.value = TSingleton<Global>.Singleton.saveManager.GetAchievementCount(sumKindList[ShowTheGameAchimentList[i]][theGameAchimetList[ShowTheGameAchimentList[i]]].id);
						newAchimentMenuContent.GetChild(i).Find("Image").Find("ScheduleText").GetChild(0).GetComponent<Text>()
								.text = TSingleton<Global>.Singleton.saveManager.GetAchievementCount(sumKindList[ShowTheGameAchimentList[i]][theGameAchimetList[ShowTheGameAchimentList[i]]].id).ToString();
						newAchimentMenuContent.GetChild(i).Find("Image").Find("ScheduleText").GetChild(1).GetComponent<Text>()
								.text = sumKindList[ShowTheGameAchimentList[i]][theGameAchimetList[ShowTheGameAchimentList[i]]].target.ToString();
						ShowTitle(newAchimentMenuContent.GetChild(i).Find("IconImage"), sumKindList[ShowTheGameAchimentList[i]][theGameAchimetList[ShowTheGameAchimentList[i]]]);
				}
				// Every item is shrunk to zero and only the used ones grow back with DOTween, so
				// leftover items stay invisible. The delay rises 0.05 s per item, so the third
				// starts at 0.4 s.
				for (int j = 0; j < newAchimentMenuContent.childCount; j++)
				{
						newAchimentMenuContent.GetChild(j).localScale = Vector3.zero;
						if (j < ShowTheGameAchimentList.Count)
						{
								newAchimentMenuContent.GetChild(j).DOScale(Vector3.one, 0.5f).SetDelay(0.3f + j * 0.05f).SetEase(Ease.OutBack);
						}
				}
		}

		/// <summary>
		/// For each shown tier, grants its diamonds, flags it new and locks it, then removes that
		/// entry from its group.
		/// </summary>
		public void GetTheGameNewAchimet()
		{
				for (int i = 0; i < ShowTheGameAchimentList.Count; i++)
				{
						TSingleton<Global>.Singleton.saveManager.ChangeDiamond(sumKindList[ShowTheGameAchimentList[i]][theGameAchimetList[ShowTheGameAchimentList[i]]].diamond);
						TSingleton<Global>.Singleton.saveManager.AddNewAchiment(sumKindList[ShowTheGameAchimentList[i]][theGameAchimetList[ShowTheGameAchimentList[i]]].id);
						TSingleton<Global>.Singleton.saveManager.SetAchievementLock(sumKindList[ShowTheGameAchimentList[i]][theGameAchimetList[ShowTheGameAchimentList[i]]].id);
						sumKindList[ShowTheGameAchimentList[i]].RemoveAt(theGameAchimetList[ShowTheGameAchimentList[i]]);
				}
				SwitchMenu();
				// Removal shifts indices, so the baseline is rebuilt from the shortened lists.
				InitTheGameNewAchiment();
		}

		private void SwitchMenu()
		{
				// A null previous menu or the continued-life panel leads to the defeated menu; any
				// other value leads to the game menu. The name is cleared afterwards.
				if (UIPanelSwitch.instan.preSwitchMenuName == null || UIPanelSwitch.instan.preSwitchMenuName == UITool.ContinuedLifeMenuPanel)
				{
						UIPanelSwitch.instan.PanelSwitch(UITool.NewAchimentShowPanel, UITool.DefeatedMenuPanel, UIAnEnum.fade);
				}
				else
				{
						UIPanelSwitch.instan.PanelSwitch(UITool.NewAchimentShowPanel, UITool.GameMenuPanel, UIAnEnum.fade);
				}
				UIPanelSwitch.instan.preSwitchMenuName = null;
		}

		/// <summary>
		/// id is a group index, not an achievement id. The row is named with it so GetButtonEvent
		/// can find the group from the clicked button.
		/// </summary>
		private void ShowAllAchiment(int id, GameObject obj)
		{
				// Empty groups keep a hidden row so child indices still match group indices.
				if (sumKindList[id].Count == 0 || sumKindList[id] == null)
				{
						obj.transform.SetParent(AllContent);
						obj.SetActive(false);
						return;
				}
				obj.transform.SetParent(AllContent);
				obj.name = id.ToString();
				obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 0f);
				obj.transform.localScale = Vector3.one;
				// The row shows the front entry, the lowest unclaimed tier left in the group.
				obj.transform.Find("GetImage").Find("BonusText").GetComponent<Text>().text = sumKindList[id][0].diamond.ToString();
				obj.transform.Find("IconImage").Find("NameText").GetComponent<Text>().text = TSingleton<Global>.Singleton.langManager.GetTranslation(sumKindList[id][0].name);
				ShowTitle(obj.transform.Find("IconImage"), sumKindList[id][0]);
				Slider slider = obj.transform.Find("Image").Find("CompletedSlider").GetComponent<Slider>();
				slider.maxValue = sumKindList[id][0].target;
				slider.value = TSingleton<Global>.Singleton.saveManager.GetAchievementCount(sumKindList[id][0].id);
				obj.transform.Find("Image").Find("ScheduleText").Find("CurrentScheduleText")
						.GetComponent<Text>()
						.text = TSingleton<Global>.Singleton.saveManager.GetAchievementCount(sumKindList[id][0].id).ToString();
				obj.transform.Find("Image").Find("ScheduleText").Find("SumScheduleText")
						.GetComponent<Text>()
						.text = slider.maxValue.ToString();
				// The award button is enabled only once the count reaches the target, and the
				// label color changes with it.
				if (!(slider.value >= slider.maxValue))
				{
						obj.transform.Find("GetImage").Find("AwardButton").GetComponent<Button>()
								.interactable = false;
						obj.transform.Find("GetImage").Find("AwardButton/Text").GetComponent<Text>()
								.color = new Color(0.3098039f, 81f / 255f, 83f / 255f);
				}
				else
				{
						obj.transform.Find("GetImage").Find("AwardButton").GetComponent<Button>()
								.interactable = true;
						obj.transform.Find("GetImage").Find("AwardButton/Text").GetComponent<Text>()
								.color = new Color(58f / 255f, 24f / 255f, 13f / 255f);
				}
		}

		public bool IsShowMineNewImage()
		{
				return TSingleton<Global>.Singleton.saveManager.playerData.newAchiments.Count != 0;
		}

		private void ShowMineNewImage()
		{
				if (IsShowMineNewImage())
				{
						mineNewImage.SetActive(true);
				}
				else
				{
						mineNewImage.SetActive(false);
				}
		}

		/// <summary>
		/// Draws an achievement into a title element: a sprite named cj_ plus the id, and the
		/// translated name in its front color on the first child. The NewImage marker is only
		/// turned on here, never off, and only under a parent tagged Achiment. A sibling Image,
		/// when present, gets the description.
		/// </summary>
		private void ShowTitle(Transform title, AchievementConfig ac)
		{
				title.GetComponent<Image>().sprite = ResourceHelper.LoadSprite("cj_" + ac.id);
				Text nameText = title.GetChild(0).GetComponent<Text>();
				nameText.text = TSingleton<Global>.Singleton.langManager.GetTranslation(ac.name);
				nameText.color = ac.frontcolor;
				if (TSingleton<Global>.Singleton.saveManager.IsNewAchiment(ac.id) && title.parent.CompareTag("Achiment"))
				{
						title.transform.Find("NewImage").gameObject.SetActive(true);
				}
				if (title.parent.Find("Image"))
				{
						title.parent.Find("Image").Find("ExplainText").GetComponent<Text>().text = TSingleton<Global>.Singleton.langManager.GetTranslation(ac.desc);
				}
		}

		/// <summary>
		/// Walks the first CountAchievementLock entries of achievement_finished. The first owned
		/// achievement of a group creates a row named by its id. Later ones join the group's list,
		/// which is re-sorted by id, and every row of that group gets the switch marker and, if
		/// new, the NewImage marker. The dictionary checks keep repeated calls from duplicating
		/// rows or entries.
		/// </summary>
		private void ShowMineAchimet()
		{
				ShowMineNewImage();
				for (int i = 0; i < TSingleton<Global>.Singleton.saveManager.CountAchievementLock(); i++)
				{
						AchievementConfig achievementConfig = TSingleton<Global>.Singleton.configManager.achievementConfigs[TSingleton<Global>.Singleton.saveManager.playerData.achievement_finished[i] - 1];
						if (!mineAchievementDir.ContainsKey(achievementConfig.displaygroup))
						{
								mineAchievementDir.Add(achievementConfig.displaygroup, new List<AchievementConfig> { achievementConfig });
								GameObject row = UnityEngine.Object.Instantiate(achimentRowMineObj);
								mineObjList.Add(row);
								row.transform.SetParent(MineContent);
								row.transform.localScale = Vector3.one;
								row.transform.localPosition = new Vector3(row.transform.localPosition.x, row.transform.localPosition.y, 0f);
								ShowTitle(row.transform.Find("IconImage"), achievementConfig);
								row.name = achievementConfig.id.ToString();
						}
						else if (!mineAchievementDir[achievementConfig.displaygroup].Contains(achievementConfig))
						{
								mineAchievementDir[achievementConfig.displaygroup].Add(achievementConfig);
								mineAchievementDir[achievementConfig.displaygroup].Sort((AchievementConfig x, AchievementConfig y) => x.id.CompareTo(y.id));
								for (int j = 0; j < MineContent.childCount; j++)
								{
										if (TSingleton<Global>.Singleton.configManager.achievementConfigs[int.Parse(MineContent.GetChild(j).name) - 1].displaygroup == achievementConfig.displaygroup)
										{
												MineContent.GetChild(j).Find("SwitchableImage").gameObject.SetActive(true);
												if (TSingleton<Global>.Singleton.saveManager.IsNewAchiment(achievementConfig.id))
												{
														MineContent.GetChild(j).Find("IconImage").Find("NewImage")
																.gameObject.SetActive(true);
												}
										}
										// A row not showing the Icon whose name is the
										// second-highest id moves to the highest. For example, ids
										// 3, 7 and then 9 give 7 and 9, so a row showing 7 moves
										// to 9.
										if (!MineContent.GetChild(j).Find("Icon").gameObject.activeSelf && MineContent.GetChild(j).name == mineAchievementDir[achievementConfig.displaygroup][mineAchievementDir[achievementConfig.displaygroup].Count - 2].id.ToString())
										{
												MineContent.GetChild(j).name = mineAchievementDir[achievementConfig.displaygroup][mineAchievementDir[achievementConfig.displaygroup].Count - 1].id.ToString();
												ShowTitle(MineContent.GetChild(j).Find("IconImage"), mineAchievementDir[achievementConfig.displaygroup][mineAchievementDir[achievementConfig.displaygroup].Count - 1]);
												break;
										}
								}
						}
				}
		}

		/// <summary>
		/// Steps to the previous owned tier, wrapping to the last: with three entries, index 0
		/// gives 2 and index 2 gives 1. A group with one entry always gives 0, and a not-found
		/// index of -1 gives the last.
		/// </summary>
		private int SwitchAlreadyHaveAchi(int displaygroup, int index)
		{
				if (mineAchievementDir[displaygroup].Count <= 1)
				{
						return 0;
				}
				if (index - 1 < 0)
				{
						return mineAchievementDir[displaygroup].Count - 1;
				}
				return index - 1;
		}

		/// <summary>
		/// Renaming the row matters because its name is the id later parsed for equipping and group
		/// lookups.
		/// </summary>
		private void ShowAlreadyHaveAchi(Transform obj, int displaygroup, int index)
		{
				ShowTitle(obj.Find("IconImage"), mineAchievementDir[displaygroup][index]);
				obj.name = mineAchievementDir[displaygroup][index].id.ToString();
		}

		/// <summary>
		/// Marks the row named with the equipped id and scrolls to it. Rows before the last five
		/// map linearly down from 1 at the first row; for example, 12 rows with the match at index
		/// 3 give 1 - 3/7 ≈ 0.57. Rows within the last five set 0, and an equipped id of 0 changes
		/// nothing.
		/// </summary>
		private void ShowEquipAchiment()
		{
				if (TSingleton<Global>.Singleton.saveManager.playerData.achievement_equiped != 0)
				{
						for (int i = 0; i < MineContent.childCount; i++)
						{
								if (MineContent.GetChild(i).name == TSingleton<Global>.Singleton.saveManager.playerData.achievement_equiped.ToString())
								{
										itemObj = MineContent.GetChild(i).gameObject;
										MineContent.GetChild(i).Find("Icon").gameObject.SetActive(true);
										if (i < MineContent.childCount - 5)
										{
												mineSbValue = 1f - i * 1f / (MineContent.childCount - 5);
												mineSb.value = mineSbValue;
										}
										else
										{
												mineSb.value = 0f;
										}
										break;
								}
						}
				}
		}

		/// <summary>
		/// The clicked button's grandparent is the all-tab row whose name is its group index. The
		/// front entry is paid out, locked and flagged new, then removed so the next tier shows.
		/// Groups are re-sorted and every row redrawn, since the removal can change the order.
		/// </summary>
		public void GetButtonEvent()
		{
				GameObject currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;
				Transform parent = currentSelectedGameObject.transform.parent.parent;
				int index = int.Parse(parent.name);
				TSingleton<Global>.Singleton.saveManager.ChangeDiamond(sumKindList[index][0].diamond);
				UIPanelSwitch.instan.goldObj.GetComponent<UIGoldPanel>().DiamondProdution1(2, currentSelectedGameObject.transform.parent.position);
				TSingleton<Global>.Singleton.saveManager.SetAchievementLock(sumKindList[index][0].id);
				TSingleton<Global>.Singleton.saveManager.AddNewAchiment(sumKindList[index][0].id);
				sumKindList[index].RemoveAt(0);
				KindListSort();
				for (int i = 0; i < sumKindList.Count; i++)
				{
						ShowAllAchiment(i, AllContent.GetChild(i).gameObject);
				}
				ShowMineAchimet();
				// allNewImage ends true if any visible row is full and false otherwise; with no
				// rows it keeps its state.
				for (int j = 0; j < allObjList.Count; j++)
				{
						Slider slider = allObjList[j].transform.Find("Image").Find("CompletedSlider").GetComponent<Slider>();
						if (allObjList[j].activeSelf && slider.value >= slider.maxValue)
						{
								allNewImage.SetActive(true);
								break;
						}
						allNewImage.SetActive(false);
				}
				TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
				TSingleton<Global>.Singleton.socialAndStats.OnButtonClick("Achievement_Get");
		}

		public void GobackButtonEvent()
		{
				// Uses this object's name as the panel to leave.
				UIPanelSwitch.instan.PanelSwitch(base.transform.name, UITool.MainMenuPanel, UIAnEnum.flick);
				TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
		}

		/// <summary>
		/// Dispatches on the object under the pointer: a mine-tab row tagged Achiment, or one of
		/// the two tab buttons.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
				if (eventData.pointerEnter.CompareTag("Achiment"))
				{
						// The previously equipped row loses its Icon. With none yet, the clicked
						// row counts as the previous one, which leads into the cycling branch.
						if (itemObj != null)
						{
								itemObj.transform.Find("Icon").gameObject.SetActive(false);
						}
						else
						{
								itemObj = eventData.pointerEnter;
						}
						// A row of a different group is equipped with what it already shows. A row
						// of the same group steps to its previous owned tier through
						// SwitchAlreadyHaveAchi.
						if (TSingleton<Global>.Singleton.configManager.achievementConfigs[int.Parse(itemObj.name) - 1].displaygroup != TSingleton<Global>.Singleton.configManager.achievementConfigs[int.Parse(eventData.pointerEnter.name) - 1].displaygroup)
						{
								itemObj = eventData.pointerEnter.gameObject;
								ShowAlreadyHaveAchi(itemObj.transform, TSingleton<Global>.Singleton.configManager.achievementConfigs[int.Parse(itemObj.name) - 1].displaygroup, mineAchievementDir[TSingleton<Global>.Singleton.configManager.achievementConfigs[int.Parse(itemObj.name) - 1].displaygroup].FindIndex((AchievementConfig item) => item.id.Equals(int.Parse(itemObj.name))));
						}
						else
						{
								itemObj = eventData.pointerEnter.gameObject;
								ShowAlreadyHaveAchi(itemObj.transform, TSingleton<Global>.Singleton.configManager.achievementConfigs[int.Parse(itemObj.name) - 1].displaygroup, SwitchAlreadyHaveAchi(TSingleton<Global>.Singleton.configManager.achievementConfigs[int.Parse(itemObj.name) - 1].displaygroup, mineAchievementDir[TSingleton<Global>.Singleton.configManager.achievementConfigs[int.Parse(itemObj.name) - 1].displaygroup].FindIndex((AchievementConfig item) => item.id.Equals(int.Parse(itemObj.name)))));
						}
						itemObj.transform.Find("Icon").gameObject.SetActive(true);
						// The equipped id comes from the row name just set by ShowAlreadyHaveAchi.
						TSingleton<Global>.Singleton.saveManager.playerData.achievement_equiped = int.Parse(itemObj.name);
						EventManager.TriggerEvent(EVENT_TYPE.OnAchievementUse, TSingleton<Global>.Singleton.saveManager.playerData.achievement_equiped);
						if (TSingleton<Global>.Singleton.saveManager.IsNewAchiment(int.Parse(itemObj.name)))
						{
								TSingleton<Global>.Singleton.saveManager.RemoveNewAchiment(int.Parse(itemObj.name));
						}
						// The row keeps its NewImage while any owned tier in its group is still
						// flagged new.
						int num = 0;
						for (int i = 0; i < mineAchievementDir[TSingleton<Global>.Singleton.configManager.achievementConfigs[int.Parse(itemObj.name) - 1].displaygroup].Count; i++)
						{
								if (TSingleton<Global>.Singleton.saveManager.IsNewAchiment(mineAchievementDir[TSingleton<Global>.Singleton.configManager.achievementConfigs[int.Parse(itemObj.name) - 1].displaygroup][i].id))
								{
										num++;
										break;
								}
						}
						if (num == 0)
						{
								itemObj.transform.Find("IconImage").Find("NewImage").gameObject.SetActive(false);
						}
						ShowMineNewImage();
						foreach (Transform t in achimentArray)
						{
								ShowTitle(t, TSingleton<Global>.Singleton.configManager.achievementConfigs[TSingleton<Global>.Singleton.saveManager.playerData.achievement_equiped - 1]);
						}
						TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
						TSingleton<Global>.Singleton.socialAndStats.OnCustomEvent("ChangeName", null);
				}
				else if (eventData.pointerEnter.name.Equals("AllImage"))
				{
						// Tab switches act only when the tab is not already active, and the click
						// sound plays either way.
						if (!allButton.Find("AllTrue").gameObject.activeSelf)
						{
								allTrueImage.SetActive(true);
								allFalseImage.SetActive(false);
								mineFalseImage.SetActive(true);
								mineTrueImage.SetActive(false);
								AllContent.parent.parent.gameObject.SetActive(true);
								MineContent.parent.parent.gameObject.SetActive(false);
						}
						TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
				}
				else if (eventData.pointerEnter.name.Equals("MineImage"))
				{
						if (!mineButton.Find("MineTrue").gameObject.activeSelf)
						{
								allTrueImage.SetActive(false);
								allFalseImage.SetActive(true);
								mineFalseImage.SetActive(false);
								mineTrueImage.SetActive(true);
								AllContent.parent.parent.gameObject.SetActive(false);
								MineContent.parent.parent.gameObject.SetActive(true);
								// Opening the mine tab scrolls to the equipped row after the same
								// delay as OnEnable.
								Invoke("ShowEquipAchiment", 0.02f);
						}
						TSingleton<Global>.Singleton.audioManager.PlaySFX(AUDIO_SFX.CLICK);
				}
		}

		/// <summary>
		/// Clears the NewImage on the equipped row and hides the gold panel that OnEnable showed.
		/// </summary>
		private void OnDisable()
		{
				if (itemObj != null)
				{
						itemObj.transform.Find("IconImage").Find("NewImage").gameObject.SetActive(false);
				}
				UIPanelSwitch.instan.goldObj.SetActive(false);
		}
}
