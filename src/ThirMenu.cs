/*
 * Applies third-level menu choices to the current character and opens the matching colour box.
 * Start caches the item data and ToggleGroup, so it must run before any toggle fires. When a
 * toggle turns on, the handler reads the item at UIController's FirIndex, SecIndex and the
 * toggle's Identify index. It records the choice on the body's Recorder, clears conflicting
 * clothing slots and passes sprites, poses, colour lumps and compositions to BodyController. When
 * a toggle turns off, it resets the slot, the pose and the record. The button handler spawns
 * decorations through DecorationController instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class ThirMenu : MonoBehaviour
{
	public GameObject[] ColorBoxes;
	/// <summary>
	/// When true, a toggle turning on returns before the sound, body changes and colour box; the
	/// turning-off branch still runs in full.
	/// </summary>
	public bool IsSimulative; // 用于正式开始界面两侧折叠切换和游戏大厅角色切换时防止触发声音
	public Transform BackgroundTran;
	
	public List<Toggle> ToggleList;
	private Items dataItems;
	
	private RectTransform itemRect;
	private RectTransform boxRect;
	
	private ToggleGroup group;
	private IEnumerable<Toggle> actToggles;
	private int index;
	


	void Start()
    {
        dataItems = Data.Instance.DataItem;
		group = GetComponent<ToggleGroup>();
	}
	
	/// <summary>
	/// Rebuilds ToggleList from scratch, so calling it again never duplicates entries; by default
	/// GetComponentsInChildren skips inactive children.
	/// </summary>
	public void Initialize()
	{
		ToggleList.Clear();
		Toggle[] toggle = transform.GetComponentsInChildren<Toggle>();
		ToggleList.AddRange(toggle);
	}


	public void ThirItemToggleRespond(bool isOn)
	{
		if (isOn)
		{
			if (IsSimulative)
			{
				return;
			}

			if (!AudioManager.Instance.EffectSource.isPlaying)
			{
				AudioManager.Instance.PlayAudioEffect("effect_choose");
			}
			
			actToggles = group.ActiveToggles(); // 使用迭代器，因为每个菜单可能有多个toggle同时打开
			// Each active toggle is processed in turn, so the last one processed leaves its index
			// in the field and in UIController.ThirIndex.
			foreach (var act in actToggles)
			{
				index = act.GetComponent<Identify>().Index;
				
				ThirItem[] thirItems = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems;
				itemRect = act.transform.parent.GetComponent<RectTransform>();
				Transform[] garment = BodyController.Instance.Garment;
				
				UIController.Instance.ThirIndex = index;
				// The record key is the two menu indices joined as text, e.g. FirIndex 1 and
				// SecIndex 3 give "13".
				string category = string.Empty+UIController.Instance.FirIndex+UIController.Instance.SecIndex;
				BodyController.Instance.Body.GetComponent<Recorder>().RecordSelected(category, index);
				
				if (thirItems[index].PropsSprite != null) // 有选中属性，即可换装，提前选好要更换的属性数据
				{
					string src = thirItems[index].PropsSprite;
					
					Sprite sprite = Resources.Load<Sprite>(src);
					
					// The substring checks run in order and the first match wins, so a path
					// containing both "dress" and "upper" takes only the dress branch.
					if (thirItems[index].PropsSprite.Contains("dress"))
					{
						BodyController.Instance.Body.GetComponent<Recorder>().DeleteSelected("20");
						BodyController.Instance.Body.GetComponent<Recorder>().DeleteSelected("21");
						BodyController.Instance.Body.GetComponent<Recorder>().DeleteSelected("22");
						foreach (var gmt in garment)
						{
							if (gmt.name == "Upper" || gmt.name == "Lower")
							{
								gmt.GetComponent<SpriteRenderer>().sprite = new Sprite();
							}
							else
							{
								BodyController.Instance.ResetSlot(gmt);
							}
						}
					}
					else if (thirItems[index].PropsSprite.Contains("lower"))
					{
						BodyController.Instance.Body.GetComponent<Recorder>().DeleteSelected("23");
						// The slot held in garment[0] is reset only when it already shows a
						// sprite, so wearing separates does not disturb an empty slot.
						if (garment[0].GetComponent<SpriteRenderer>().sprite != null)
						{
							BodyController.Instance.ResetSlot(garment[0]); // Dress
						}
						BodyController.Instance.ResetSlot(garment[3]);
					}
					else if (thirItems[index].PropsSprite.Contains("pants"))
					{
						BodyController.Instance.Body.GetComponent<Recorder>().DeleteSelected("23");
						if (garment[0].GetComponent<SpriteRenderer>().sprite != null)
						{
							BodyController.Instance.ResetSlot(garment[0]); // Dress
						}
						BodyController.Instance.ClearSlot(garment[2]);
					}
					else if (thirItems[index].PropsSprite.Contains("upper"))
					{
						BodyController.Instance.Body.GetComponent<Recorder>().DeleteSelected("23");
						if (garment[0].GetComponent<SpriteRenderer>().sprite != null)
						{
							BodyController.Instance.ResetSlot(garment[0]); // Dress
						}
					}
					else if (thirItems[index].PropsSprite.Contains("background"))
					{
						// Returning here skips ChangeSprite, pose, colour, composition and
						// colour-box handling, and any further active toggles in the loop.
						BackgroundTran.GetComponent<SpriteRenderer>().sprite = sprite;
						return;
					}
					
					// Runs only after the branch above has cleared the slots that conflict with
					// the new piece.
					BodyController.Instance.ChangeSprite(sprite);
				}

				// Pose, colour lump and composition are checked independently, so one item may
				// change several of them together.
				if (thirItems[index].PosePath != null)
				{
					Pose pose = Resources.Load<Pose>(thirItems[index].PosePath);
					BodyController.Instance.ChangePose(pose.Base, pose.Line, pose.Subline);
				}
				
				if (thirItems[index].LumpPath != null)
				{
					string lump = thirItems[index].LumpPath;
					ColorLump coldata = Resources.Load<ColorLump>(lump);
					
					BodyController.Instance.Dye(coldata); // 初始化换装换色
				}
				
				if (thirItems[index].Composition != null) // 有组合路径，三面侧的头发、眼睛换组合或花图
				{
					// The first ColorLump entry of the second-level item sets the default dye, so
					// that array must have at least one element.
					if (dataItems.FirItems[UIController.Instance.FirIndex].Sprite == "Hair") // 头发用右侧色板区分，每个发型对应一个组合路径
					{
						string compPath = thirItems[index].Composition;
						ColorRes[] hairColorLumps = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ColorLump;
						
						Composition comp = Resources.Load<Composition>(compPath);
						ColorLump coldata = Resources.Load<ColorLump>(hairColorLumps[0].Path);
						
						BodyController.Instance.ChangeComposition(comp); // 默认改变组合花图
						BodyController.Instance.Dye(coldata); 
					}
					else if (dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].NormalSprite.Contains("eye")) // 眼睛是两张同色图，两个组合路径
					{
						// Items below index 12 replace left and right eyes separately; the rest
						// take a single composition.
						if (index < 12)
						{
							string pathL = thirItems[index].Composition;
							string pathR = thirItems[index].Composition1;
							ColorRes[] eyeColorLumps = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ColorLump;
							
							Composition compL = Resources.Load<Composition>(pathL);
							Composition compR = Resources.Load<Composition>(pathR);
							EyeColorLump colL = Resources.Load<EyeColorLump>(eyeColorLumps[0].Path);
							
							Composition comp = ScriptableObject.CreateInstance<Composition>(); // 由于左眼换色，整体眼睛需要隐藏；在改变左右眼前清空整体眼睛
							comp.Sprites = new Sprite[] { new Sprite(), new Sprite() };
							
							BodyController.Instance.ChangeComposition(comp);
							BodyController.Instance.ChangeEyeComposition(compL, "LeftEye");
							BodyController.Instance.ChangeEyeComposition(compR, "RightEye"); // 左右分开替换组合
							BodyController.Instance.DyeEye(colL, "LeftEye");
							// Both eyes are dyed from the same first colour entry, which keeps
							// them matching.
							BodyController.Instance.DyeEye(colL, "RightEye"); // 左右眼换色
						}
						else
						{
							string pathL = thirItems[index].Composition; // Eyelash
							
							Composition compL = Resources.Load<Composition>(pathL);
							
							BodyController.Instance.ChangeComposition(compL);
						}
					}
				}
				
       			// A colour box appears when the item has its own ColorPath or its second-level
       			// item has a ColorLump. Multi-colour eye items use box 2, hair uses box 1 and
       			// everything else uses box 0.
       			if (thirItems[index].ColorPath != null || dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ColorLump != null)
        		{
        			if (dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].NormalSprite.Contains("eye") && !thirItems[index].SingleColor)
					{
						boxRect = ColorBoxes[2].GetComponent<RectTransform>();
						ColorBoxes[2].SetActive(true);
					}
					else if (dataItems.FirItems[UIController.Instance.FirIndex].Sprite == "Hair")
        			{
        				boxRect = ColorBoxes[1].GetComponent<RectTransform>();
	 		       			ColorBoxes[1].SetActive(true);
        			}
        			else if (dataItems.FirItems[UIController.Instance.FirIndex].Sprite == "Clothes" || 
							dataItems.FirItems[UIController.Instance.FirIndex].Sprite == "Ornaments" ||
							dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].NormalSprite.Contains("face_decoration"))
        			{
        				boxRect = ColorBoxes[0].GetComponent<RectTransform>();
						ColorBoxes[0].SetActive(true);
        			}
					else
					{
						boxRect = ColorBoxes[0].GetComponent<RectTransform>();
						ColorBoxes[0].SetActive(true);
					}

					// The pivot must be set before the position is copied, so the box grows away
					// from the screen edge nearest the chosen item.
					SetColorBoxPivot(index);
					boxRect.anchoredPosition = itemRect.anchoredPosition;
				}
				
			}
		}
		else
		{
			// Reset sprite
			if (dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems[UIController.Instance.ThirIndex].IconSprite.Contains("background"))
			{
				return;
			}

			// Deselection uses ThirIndex from the last selection: backgrounds are left alone, and
			// other items reset the slot, reset the pose if the item had one and drop the record.
			BodyController.Instance.ResetSlot();
			if (dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems[UIController.Instance.ThirIndex].PosePath != null)
			{
				BodyController.Instance.ResetPose();
			}
			
			string category = string.Empty+UIController.Instance.FirIndex+UIController.Instance.SecIndex;
			BodyController.Instance.Body.GetComponent<Recorder>().DeleteSelected(category);
		}
	}	
	
    /// <summary>
    /// Spawns a decoration from the item's PropsSprite under SecIndex; unlike the toggle path, it
    /// always plays the sound.
    /// </summary>
    public void ThirItemBtnRespond(GameObject obj)
    {
		int index = obj.GetComponent<Identify>().Index;
		
		string src = dataItems.FirItems[UIController.Instance.FirIndex].SecItems[UIController.Instance.SecIndex].ThirItems[index].PropsSprite;
                        
        Sprite sprite = Resources.Load<Sprite>(src);
		DecorationController.Instance.SpawnDecoration(UIController.Instance.SecIndex, sprite);
		
		AudioManager.Instance.PlayAudioEffect("effect_choose");
    }
	private void SetColorBoxPivot(int index)							// 设置第三菜单中勾选的颜色框位置
	{
		// Maps the item's column to a pivot: with five per row, index 7 gives 7 % 5 = 2 and a
		// centred pivot (0.5, 1).
		switch (index % 5)
		{
			case 0: case 1:
				boxRect.pivot = new Vector2(0, 1);
				break;
			case 2:
				boxRect.pivot = new Vector2(0.5f, 1);
				break;
			case 3: case 4:
				boxRect.pivot = new Vector2(1, 1);
				break;
		}
	}
}
