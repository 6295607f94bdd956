/*
 * Runs a tap-to-open reveal. OnEnable picks one of seven candy types and resets the visuals. Each
 * Tap steps TapsRemaining down through the tap images, with haptics and sound. The tap at zero
 * plays the burst, shows the matching candy and adds it to saved storage, then MainMenu refreshes
 * its storage display and counts the opened item.
 */
using UnityEngine;

public class RevealItem : MonoBehaviour {

  public Collectable.CollectableType Type;
  [SerializeField]
  private GameObject Tap0;
  [SerializeField]
  private GameObject Tap1;
  [SerializeField]
  private GameObject Tap2;
  [SerializeField]
  private GameObject Tap3;

  [SerializeField]
  private GameObject RedCandy;
  [SerializeField]
  private GameObject OrangeCandy;
  [SerializeField]
  private GameObject GreenCandy;
  [SerializeField]
  private GameObject LiqouriceCandy;
  [SerializeField]
  private GameObject CreepyCandy;
  [SerializeField]
  private GameObject AcidPopCandy;
  [SerializeField]
  private GameObject WitchingHourCandy;

  [SerializeField]
  private GameObject BurstEffect;

  /// <summary>
  /// On each Tap, 3, 2 and 1 select the intermediate visuals and 0 triggers the reveal; any other
  /// value only decrements.
  /// </summary>
  public int TapsRemaining;

  /// <summary>
  /// The decrement runs after the branch. A count of 3 takes four taps (3, 2, 1, then 0 reveals),
  /// while OnEnable's reset to 0 makes the first tap reveal. Later taps find a negative count, so
  /// the reward is granted once per enable.
  /// </summary>
  public void Tap() {
    if (TapsRemaining == 3) {
      MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.LightImpact);
      AudioManager.AM.PumpkinTap.Play();
      Tap0.gameObject.SetActive(false);
      Tap1.gameObject.SetActive(true);
    } else if (TapsRemaining == 2) {
      MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.LightImpact);
      AudioManager.AM.PumpkinTap.Play();
      Tap0.gameObject.SetActive(false);
      Tap1.gameObject.SetActive(false);
      Tap2.gameObject.SetActive(true);
    } else if (TapsRemaining == 1) {
      // Uses a medium impact here, stepping up to the heavy impact at zero.
      MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.MediumImpact);
      AudioManager.AM.PumpkinTap.Play();
      Tap2.gameObject.SetActive(false);
      Tap3.gameObject.SetActive(true);
    } else if (TapsRemaining == 0) {
      MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact);
      AudioManager.AM.PumpkinBurst.Play();

      Tap0.gameObject.SetActive(false);
      Tap1.gameObject.SetActive(false);
      Tap2.gameObject.SetActive(false);
      Tap3.gameObject.SetActive(false);
      BurstEffect.gameObject.SetActive(true);
      ShowItem();

    }


    TapsRemaining--;
  }
  /// <summary>
  /// Adds one to the CandyStorage counter for Type and shows the matching object; WickedWitchCandy
  /// is displayed through WitchingHourCandy. A Type outside these seven cases grants nothing but
  /// still updates the menu.
  /// </summary>
  void ShowItem() {

    switch (Type) {
      case Collectable.CollectableType.RedCandy:
        RedCandy.gameObject.SetActive(true);
        DataAccess.DA.Data.CandyStorage.RedCandy++;
        break;
      case Collectable.CollectableType.GreenCandy:
        DataAccess.DA.Data.CandyStorage.GreenCandy++;
        GreenCandy.gameObject.SetActive(true);
        break;
      case Collectable.CollectableType.OrangeCandy:
        DataAccess.DA.Data.CandyStorage.OrangeCandy++;
        OrangeCandy.gameObject.SetActive(true);
        break;
      case Collectable.CollectableType.Liqourice:
        DataAccess.DA.Data.CandyStorage.LiquoriceCandy++;
        LiqouriceCandy.gameObject.SetActive(true);
        break;
      case Collectable.CollectableType.AcidPop:
        DataAccess.DA.Data.CandyStorage.AcidPop++;
        AcidPopCandy.gameObject.SetActive(true);
        break;
      case Collectable.CollectableType.CreepyCandy:
        DataAccess.DA.Data.CandyStorage.CreepyCandy++;
        CreepyCandy.gameObject.SetActive(true);
        break;
      case Collectable.CollectableType.WickedWitchCandy:
        DataAccess.DA.Data.CandyStorage.WickedWitchCandy++;
        WitchingHourCandy.gameObject.SetActive(true);
        break;
    }
    // Runs after the switch, so the displayed storage includes the increment just made.
    MainMenu.Menu.UpdateCandyStorage();
    MainMenu.Menu.ItemsOpened++;
  }

  void OnEnable() {
    TapsRemaining = 0;
    // Integer Random.Range excludes its upper bound, so index runs 0 to 6 and each of the seven
    // types has a 1 in 7 chance.
    int index = Random.Range(0, 7);
    if (index == 0) {
      Type = Collectable.CollectableType.WickedWitchCandy;
    } else if (index == 1) {
      Type = Collectable.CollectableType.RedCandy;
    } else if (index == 2) {
      Type = Collectable.CollectableType.GreenCandy;
    } else if (index == 3) {
      Type = Collectable.CollectableType.OrangeCandy;
    } else if (index == 4) {
      Type = Collectable.CollectableType.Liqourice;
    } else if (index == 5) {
      Type = Collectable.CollectableType.AcidPop;
    } else if (index == 6) {
      Type = Collectable.CollectableType.CreepyCandy;
    } else if (index == 7) {
      Type = Collectable.CollectableType.CreepyCandy;
    }
    // Shows the first tap image and hides every candy object, so a reused reveal starts closed.
    Tap0.gameObject.SetActive(true);
    RedCandy.gameObject.SetActive(false);
    GreenCandy.gameObject.SetActive(false);
    OrangeCandy.gameObject.SetActive(false);
    LiqouriceCandy.gameObject.SetActive(false);
    AcidPopCandy.gameObject.SetActive(false);
    CreepyCandy.gameObject.SetActive(false);
    WitchingHourCandy.gameObject.SetActive(false);
  }
  void Start () {
		
	}
	
	void Update () {
		
	}
}
