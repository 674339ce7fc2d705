/*
 * Versus select screen: player one picks a fighter, then the opponent stored as GameManager.npc,
 * and a button cycles the battle stage. The chooseP1 flag decides which side ChooseCharacter
 * writes to and which done button shows; OnBack and the done handlers flip it. Setup builds one
 * list item per fighter record the first time it runs and rebinds their buttons on every call.
 * ChooseCharacter indexes that list, so it relies on Setup having run. WalkedIn restores the first
 * stage and the default picks each time the screen opens.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Spine.Unity;
using System.Collections.Generic;
using System;

public class VersusView : View
{
	public Text LBL_ZENIE;
	public Transform fighterListContent;
	public GameObject characterItem;

	public SkeletonGraphic P1Image;
	public SkeletonGraphic P2Image;
	public Text stageName;
	public GameObject P1DoneBtn;
	public GameObject P2DoneBtn;

	/// <summary>
	/// One CharacterItem per fighter record, in record order, so a fighter index is also an item
	/// index.
	/// </summary>
	List<CharacterItem> listFighterItem;

	public void OnChangeStage()
	{
		// Wraps to the first stage: with three map records, index 2 steps to 3 and resets to 0.
		currentMapIndex++;

		if (currentMapIndex >= ConfigDataManager.configBattleMap.records.Count)
			currentMapIndex = 0;
		SingletonMono<GameManager>.I.map = currentMapIndex;
		stageName.text = ConfigDataManager.configBattleMap.records[currentMapIndex].name;

		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
	}

	/// <summary>
	/// True while player one is picking; ChooseCharacter then writes GameManager.player, otherwise
	/// GameManager.npc.
	/// </summary>
	private bool chooseP1 = false;
	private int highlightedFighter = 0;

	public void OnP1ChooseDone()
	{
		P1DoneBtn.SetActive(false);
		P2DoneBtn.SetActive(true);

		chooseP1 = false;
		// Re-selecting the current opponent moves the highlight from player one's pick to it.
		ChooseCharacter(SingletonMono<GameManager>.I.npc);

		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
	}
    
	public void OnP2ChooseDone()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		// Training mode starts the match directly; other modes show the booster dialog first.
		if(SingletonMono<GameManager>.I.gameMode == GameMode.TRANING)
		{
			SingletonMono<GameManager>.I.OnPlay();
		}else
		{
			DialogManager.Show(DialogIndex.BoosterDialog);
		}
		
	}

	public override void Setup (ViewParams viewParams)
	{
		LBL_ZENIE.text = SingletonMono<DataManager>.I.zeni.ToString();
		
        if (listFighterItem == null)
		{
			InitFighterList();
		}
        
		SetupFighterList();
	}

	void ChooseCharacter(int fighterIndex)
	{
		ConfigFighterRecord fighterRecord = ConfigDataManager.configFighter.records[fighterIndex];
		if(chooseP1)
		{
			SingletonMono<GameManager>.I.player = fighterIndex;
			P1Image.Skeleton.SetSkin(fighterRecord.skin_name);
			P1Image.Skeleton.SetSlotsToSetupPose();

			// Only player one's pick goes into saveData.lastHeroChoose, which ResetStageAndChoice
			// reads back.
			SingletonMono<DataManager>.I.saveData.lastHeroChoose = fighterIndex;
		}else
		{
			SingletonMono<GameManager>.I.npc = fighterIndex;
			P2Image.Skeleton.SetSkin(fighterRecord.skin_name);
			P2Image.Skeleton.SetSlotsToSetupPose();
		}

		// highlightedFighter holds the last highlighted index for either side. It is cleared before
		// the new one is set, so only one item stays highlighted.
		listFighterItem[highlightedFighter].SetChoosed(false);
		listFighterItem[fighterIndex].SetChoosed(true);

		highlightedFighter = fighterIndex;
	}

	void ResetStageAndChoice()
	{
		currentMapIndex = 0;
		SingletonMono<GameManager>.I.map = 0;
		stageName.text = ConfigDataManager.configBattleMap.records[0].name;

        chooseP1 = false;
        // The opponent is set first, with chooseP1 false, to fighter 0, or to 1 when the stored
        // hero is 0, so the two sides start on different fighters.
        ChooseCharacter(SingletonMono<DataManager>.I.saveData.lastHeroChoose != 0 ? 0 : 1);
        
        chooseP1 = true;
        // Choosing player one last leaves its item as the single highlighted one.
        ChooseCharacter(SingletonMono<DataManager>.I.saveData.lastHeroChoose);

		P1DoneBtn.SetActive(true);
        P2DoneBtn.SetActive(false);
	}

	void InitFighterList()
	{
		listFighterItem = new List<CharacterItem>();
        List<ConfigFighterRecord> listFighters = ConfigDataManager.configFighter.records;

        int count = listFighters.Count;
		for (int i = 0; i < count; i ++)
		{
			GameObject playerNPCItem = Instantiate(characterItem);
			playerNPCItem.transform.SetParent(fighterListContent);
			// SetParent keeps the world scale by default, so the local scale is reset to one under
			// the list.
			playerNPCItem.transform.localScale = Vector3.one;
            listFighterItem.Add(playerNPCItem.GetComponent<CharacterItem>());
		}
	}

	private int currentMapIndex = 0;
    #region Fighter list
    void SetupFighterList()
    {
        List<ConfigFighterRecord> listFighters = ConfigDataManager.configFighter.records;

        int listFightersCount = listFighters.Count;
		
        for (int i = 0; i < listFightersCount; i ++)
		{
			// Per-iteration copy, so each click handler captures its own index rather than the
			// shared loop variable.
			int fighterIndex = i;
			CharacterItem item = listFighterItem[i];
			// Setup can run many times on the same items, so old handlers are removed before new
			// ones are added.
			item.BTN_CHOOSE.onClick.RemoveAllListeners();
			item.SetChoosed(false);
			if(listFightersCount <= i)
			{
				//Show NONE
				item.IMG_AVATAR.color = Color.black;
				item.IMG_BG.material = SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
				item.BTN_CHOOSE.interactable = false;
			}else if(SingletonMono<DataManager>.I.IsUnlockCharacter(ConfigDataManager.configFighter.records[i].name))
			{
				item.ShowData(ConfigDataManager.configFighter.records[i].image, true);
				item.BTN_CHOOSE.onClick.AddListener(()=>
				{
					SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
					ChooseCharacter(fighterIndex);
				});
			}else
			{
				// Locked fighters stay clickable, but a click opens a message whose Shop option
				// loads the shop view instead of choosing.
				item.ShowData(ConfigDataManager.configFighter.records[i].image, false);
				item.BTN_CHOOSE.onClick.AddListener(()=>
			    {
					SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
                    
                    var messageWithOptionDialogParams = new MessageWithOptionDialogParams();
                    messageWithOptionDialogParams.option = "Shop";
                    messageWithOptionDialogParams.OnOptionButton =
                        () =>
                        {
                            SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(() =>
                            {
                                ViewManager.SwitchView(ViewIndex.ShopView);
                            }
                            );
                        };
                    messageWithOptionDialogParams.msg = "This warrior hasn't unlocked!!";
                        DialogManager.Show(DialogIndex.MessageWithOptionDialog, messageWithOptionDialogParams);
			    });
			}
		}
    }
	#endregion
	public override void WalkedIn()
	{
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.VERUS);
		ResetStageAndChoice();

		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView(null);
	}

	public override void WalkedOut()
	{
		SingletonMono<AudioManager>.I.StopMusic();
	}

	public override bool PreWalkIn ()
	{
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn ();
	}

	public void OnBack()
	{
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		// From player one's turn, back leaves the screen; from the opponent's turn it returns to
		// player one and re-highlights that pick.
		if (chooseP1)
		{
            SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(()=>
            {
                ViewManager.SwitchView(ViewIndex.SelectModeView);
            });
		}else
		{
			P1DoneBtn.SetActive(true);
			P2DoneBtn.SetActive(false);

			chooseP1 = true;
			ChooseCharacter(SingletonMono<GameManager>.I.player);
		}
	}
}
