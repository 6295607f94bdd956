/*
 * Shows one character portrait at a time from the serialized Characters array and decides whether
 * the selected character can be started. OnEnable resets iMax and calls SwitchPortrait.
 * NextCharacter and PreviousCharacter hide the current portrait, move currIndex by one and call
 * SwitchPortrait again. SwitchPortrait then turns on the new portrait, sets the name text and the
 * Next/Previous buttons, writes the choice into DataAccess data, and shows or hides the lock
 * overlay, grayscale and Start button according to whether the player's store items include that
 * character.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Threading;

public class CharacterSelect : MonoBehaviour
{
    [SerializeField]
    public Portrait[] Characters;
    [SerializeField]
    private Text txtCharacterName;
    [SerializeField]
    private GameObject Lock;
    [SerializeField]
    private Button btnNext;
    [SerializeField]
    private Button btnPrevious;
    [SerializeField]
    private Button btnStartGame;
    public int iMax;
    public int currIndex;
    public string currCharacterName;

    private GameObject currCharacter;

    void Start()
    {
        iMax = Characters.Length;
    }

    private void OnEnable()
    {
        // On the first enable this runs before Start, so iMax is set here too.
        iMax = Characters.Length;
        SwitchPortrait();
    }

    void Update()
    {
        
    }

    public void SwitchPortrait()
    {
        // Example: with three portraits iMax is 3, so index 2 disables Next and index 0 disables
        // Previous. Because the buttons are disabled at the ends, they cannot step currIndex
        // outside the array.
        if (currIndex == iMax - 1)
        {
            btnNext.interactable = false;
        }
        else
        {
            btnNext.interactable = true;
        }

        if (currIndex == 0)
        {
            btnPrevious.interactable = false;
        }
        else
        {
            btnPrevious.interactable = true;
        }

        DataAccess.PlayerStoreItem itm = null;
        var currPortrait = Characters[currIndex];
        currPortrait.gameObject.SetActive(true);
        txtCharacterName.text = currPortrait.name;
        
        // The choice is recorded even when the character is locked; only the Start button's
        // interactable state keeps a locked character from being played.
        DataAccess.DA.Data.currCharacter = currPortrait.Character;

        // LillithCharacter skips the ownership lookup, so it is treated as unlocked.
        if (currPortrait.Character != StoreItem.Type.LillithCharacter)
        {
            // A character counts as owned when any store item has a matching ItemType;
            // FirstOrDefault returns null when none does, which selects the locked branch.
            itm = DataAccess.DA.Data.playerStoreItems.Items.Where(t => t.ItemType == currPortrait.Character).FirstOrDefault();
            if (itm == null)
            {
                Lock.gameObject.SetActive(true);
                //we need to turn on the grayscale or whatever it is, and disable game play
                Characters[currIndex].GrayScale.enabled = true;
                btnStartGame.interactable = false;
            }
            else
            {
                Lock.gameObject.SetActive(false);
                Characters[currIndex].GrayScale.enabled = false;
                btnStartGame.interactable = true;
            }
        }
        else
        {
            Lock.gameObject.SetActive(false);
            Characters[currIndex].GrayScale.enabled = false;
            btnStartGame.interactable = true;
        }

    }

    public void NextCharacter()
    {
        // The old portrait is hidden before the index changes, because SwitchPortrait only
        // activates the new one.
        Characters[currIndex].gameObject.SetActive(false);
        currIndex++;
        SwitchPortrait();
    }

    public void PreviousCharacter()
    {
        Characters[currIndex].gameObject.SetActive(false);
        currIndex--;
        SwitchPortrait();
    }
}
