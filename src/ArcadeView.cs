/*
 * Drives the arcade select screen. Setup fills the zeni label, builds one list item per fighter
 * record on first use, and rewires every item's click handler on each call. WalkedIn resets the
 * stage to the first battle map and shows the fighter saved as last chosen. Picking an unlocked
 * fighter swaps the Spine skin, moves the highlight and saves the index, while a locked one opens
 * a dialog that offers the shop. OnChangeStage cycles the map, and OnFight passes the chosen
 * fighter to GameManager and then either starts play (training mode) or shows the booster dialog.
 */
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArcadeView : View {
	public Text LBL_ZENIE;
	public Transform fighterListContent;
	public GameObject characterItem;
	/// <summary>
	/// Built once by InitFighterList; index i matches fighter record i, which ShowFighter and
	/// SetupFighterList both rely on.
	/// </summary>
	private List<CharacterItem> listCharacterItem;
	/// <summary>
	/// Index of the highlighted item; ShowFighter clears the highlight at this index before setting
	/// the new one.
	/// </summary>
	private int choosedFighter = 0;
	private int stage = 0;
	public SkeletonGraphic charImage;
	public Text stageName;

	/// <summary>
	/// Expects listCharacterItem to be built already. Resetting slots to setup pose after SetSkin
	/// makes the new skin's attachments show on every slot. The index is also written to saveData
	/// so the next WalkedIn restores it.
	/// </summary>
	private void ShowFighter(int fighterIndex) {
		ConfigFighterRecord record = ConfigDataManager.configFighter.records[fighterIndex];

		charImage.Skeleton.SetSkin(record.skin_name);
		charImage.Skeleton.SetSlotsToSetupPose();

		listCharacterItem[choosedFighter].SetChoosed(false);
		listCharacterItem[fighterIndex].SetChoosed(true);

		choosedFighter = fighterIndex;
		SingletonMono<DataManager>.I.saveData.lastHeroChoose = fighterIndex;
	}

	public override bool PreWalkIn() {
		SingletonMono<UI2DManager>.I.ShowUI(UI2DManager.UI2D.ARCADE);
		return base.PreWalkIn();
	}

	public override void WalkedIn() {
		SingletonMono<AudioManager>.I.PlayMusic(MusicIndex.ARCADE);
		// Each entry resets the stage to map 0, to match the label set on the next line.
		stage = 0;
		SingletonMono<GameManager>.I.map = 0;
		stageName.text = ConfigDataManager.configBattleMap.records[0].name;
// Restores the saved choice, which needs the item list that Setup builds.
ShowFighter(SingletonMono<DataManager>.I.saveData.lastHeroChoose);
		SingletonMono<GlobalGUI>.I.loadUIView.EndLoadView();
	}

	public override void WalkedOut() {
		SingletonMono<AudioManager>.I.StopMusic();
	}

	public void OnFight() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
		// Stored before either branch, so training play and the booster dialog path both see the
		// chosen fighter.
		SingletonMono<GameManager>.I.player = choosedFighter;
		if (SingletonMono<GameManager>.I.gameMode == GameMode.TRANING) {
			SingletonMono<GameManager>.I.OnPlay();
		} else {
			DialogManager.Show(DialogIndex.BoosterDialog);
		}
	}

	/// <summary>
	/// Advances to the next battle map and wraps to 0 after the last one; with 3 maps the stage
	/// goes 0, 1, 2, 0. GameManager.map and the label are kept in step.
	/// </summary>
	public void OnChangeStage() {
		stage++;
		if (stage >= ConfigDataManager.configBattleMap.records.Count) {
			stage = 0;
		}
		SingletonMono<GameManager>.I.map = stage;
		stageName.text = ConfigDataManager.configBattleMap.records[stage].name;
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CLICK);
	}

	public override void Setup(ViewParams viewParams) {
		LBL_ZENIE.text = SingletonMono<DataManager>.I.zeni.ToString();
		// Items are instantiated only on the first call; later calls reuse them and only refresh
		// their state and listeners.
		if (listCharacterItem == null) {
			InitFighterList();
		}
		SetupFighterList();
	}

	private void InitFighterList() {
		listCharacterItem = new List<CharacterItem>();

		List<ConfigFighterRecord> configFighterRecords = ConfigDataManager.configFighter.records;

		int count = configFighterRecords.Count;
		for (int i = 0; i < count; i++) {
			GameObject characterItemGO = Instantiate(characterItem);
			characterItemGO.transform.SetParent(fighterListContent);
			// Scale is reset after reparenting so each item keeps its prefab size inside the list
			// container.
			characterItemGO.transform.localScale = Vector3.one;
			listCharacterItem.Add(characterItemGO.GetComponent<CharacterItem>());
		}
	}

	public void OnBack() {
		SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.BACK);
		SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(delegate
		{
			ViewManager.SwitchView(ViewIndex.SelectModeView);
		});
	}
	private void SetupFighterList() {
		List<ConfigFighterRecord> configFighterRecords = ConfigDataManager.configFighter.records;

		int count = configFighterRecords.Count;
		for (int i = 0; i < count; i++) {
			// Copied on each pass so that each click delegate captures its own index rather than
			// the shared loop variable.
			int fighterIndex = i;

			CharacterItem item = listCharacterItem[i];
			// Setup can run many times on the same items, so listeners are cleared first;
			// otherwise clicks would stack and fire more than once.
			item.BTN_CHOOSE.onClick.RemoveAllListeners();

			item.SetChoosed(false);

			if (ConfigDataManager.configFighter.records.Count <= i) {
				item.IMG_AVATAR.color = Color.black;
				item.IMG_BG.material = SingletonMono<GlobalGUI>.I.GrayscaleMaterial;
				item.BTN_CHOOSE.interactable = false;
				continue;
			}

			// Check unlock
			if (SingletonMono<DataManager>.I.IsUnlockCharacter(ConfigDataManager.configFighter.records[i].name)) {
				// Unlocked fighters are drawn in their unlocked state and select the fighter on
				// click.
				item.ShowData(ConfigDataManager.configFighter.records[i].image, true);
				item.BTN_CHOOSE.onClick.AddListener(delegate {
					SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
					ShowFighter(fighterIndex);
				});
			} else {
				// Locked fighters still get a click handler, which opens a message dialog whose
				// option button loads the shop view.
				item.ShowData(ConfigDataManager.configFighter.records[i].image, false);

				// StartLoadView to shop
				item.BTN_CHOOSE.onClick.AddListener(delegate {
					SingletonMono<AudioManager>.I.PlaySound(MenuSoundIndex.CHOOSE);
					MessageWithOptionDialogParams lockedDialogParams = new MessageWithOptionDialogParams();
					lockedDialogParams.option = "Shop";
					lockedDialogParams.OnOptionButton = delegate {
						SingletonMono<GlobalGUI>.I.loadUIView.StartLoadView(delegate {
							ViewManager.SwitchView(ViewIndex.ShopView);
						});
					};
					lockedDialogParams.msg = "This warrior hasn't unlocked!!";
					DialogManager.Show(DialogIndex.MessageWithOptionDialog, lockedDialogParams);
				});
			}
		}
	}
}
