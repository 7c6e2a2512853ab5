/*
 * Localises the main menu and runs its store. Start picks the Turkish or English string table from
 * the system language and writes those strings into named scene Text objects. It then hides the
 * result popup and the three panels. Button handlers switch between the Store, About and Credits
 * panels. The purchase handlers spend XP stored in PlayerPrefs on bonus counters and report the
 * outcome through the popup. Every handler reads currentLang, so each one depends on Start having
 * run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Refers to one of the two tables below. It is assigned in Start and read by every text
    /// update.
    /// </summary>
    private string[] currentLang;
    public GameObject warningSign;
    public GameObject StoreUI;
    public GameObject AboutUI;
    public GameObject CreditsUI;

	/// <summary>
	/// Strings are looked up by position, so both tables must keep the same order. Entries 5 to 7
	/// carry a {0} slot that string.Format fills. Entries 8 and 9 are the purchase result messages.
	/// </summary>
	private string[] englishLang = {
		"Start the Game",//0
		"About",
		"Credits",
		"Close",//3
		"Store",
		"Welcome to the Store! You have {0} exp.",//5
		"Buy Kill All Bonus\nCost: {0}xp",
		"Buy Protect All Bonus\nCost: {0}xp",
		"Not enough XP!",//8
		"Done!",
		"Legend of Bannerman is an endless game." +
            "The main goal in\n this game is avoiding from enemy soldiers and" +
            " carriying banner to \nmost far point." +
            "After a certain time cavalries start to come so \ngame becomes a little bit harder.",//10
		"This kills the all enemies in the scene.\n\n" +
            "This gives a protection to the player.\n\n" +
            "This gives you extra XP.\n\n" +
            "You can always but these from shop " +
            " with XP's \nyou have earned from game",
		"There is only me :P\n Thanks to;\n " +
            "Bensound.com - Background Epic Music\nWar Sound FX - " +
            "Sample_Audio_Works & soundfan42\nMedieval Introduction" +
            " by Sam Placeholder\n\n" +
            "Alex Example - Logo and button designs"+
            " + support\nMount&BladeII:Bannerlord for inspration"
	};//12
	private string[] turkishLang = {
		"Oyuna Basla",//0
        "Hakkında",
		"Hazırlayanlar",
		"Kapat",//3
        "Market",
		"Markete hoşgeldiniz! {0} exp'iniz bulunmakta.",//5
        "Herkesi öldür bonusu al\nTutar: {0}xp",
		"Koruma bonusu al\nTutar: {0}xp",
		"Yetersiz XP!",//8
        "Tamamlandı!",
		"Legend of Bannerman sonu olmayan bir oyundur." +
            "Oyunun ana amaci\ndusmanlardan kacinarak sancagi en uzak noktaya" +
            " tasimaktir.\nBelli sure sonrasinda suvariler olaya dahil olmakta" +
            " ve isler \nzorlasmaktadir",//10
		"Bu sahnedeki tüm düşmanları öldürür.\n\n" +
            "Bu size koruma verir.\n\n" +
            "Bu size ekstra XP verir.\n\n" +
            "Bunları istediğiniz zaman oyundan kazandığınız" +
            "\nXP'leri harcayarak satın alabilirsiniz.",
		"Sadece ben varım :P\nTeşekkürler;\n" +
            "Bensound.com - Background Epic Music\nWar Sound FX -" +
            " Sample_Audio_Works & soundfan42\nMedieval Introduction" +
            " by Sam Placeholder\n\n" +
            "Alex Example - Logo and buton dizanyları"+
            " + destek\nilham kaynagı olmasından dolayı Mount&BladeII:Bannerlord "
	};//12

	void Start()
    {
		// Every system language other than Turkish falls back to English.
		if (Application.systemLanguage == SystemLanguage.Turkish) {
			currentLang = turkishLang;
		} else {
			currentLang = englishLang;
		}
		// The texts are filled while the panels are still active. GameObject.Find returns only
		// active objects, so hiding StoreUI, AboutUI or CreditsUI first would make the lookups of
		// their inner texts return null.
		changeAllTexts ();

        warningSign.SetActive(false);
        StoreUI.SetActive(false);
        AboutUI.SetActive(false);
        CreditsUI.SetActive(false);
    }

	private void changeAllTexts() {
		// Each Text is found by its scene name. If a name is absent or its object is inactive,
		// Find returns null and the assignment throws.
		GameObject.Find("StartText").GetComponent<Text>().text = currentLang[0];
		GameObject.Find("AboutText").GetComponent<Text>().text = currentLang[1];
		GameObject.Find("CreditsText").GetComponent<Text>().text = currentLang[2];
		GameObject.Find("CloseText").GetComponent<Text>().text = currentLang[3];
		// All three close buttons share entry 3.
		GameObject.Find("CloseText2").GetComponent<Text>().text = currentLang[3];
		GameObject.Find("CloseText3").GetComponent<Text>().text = currentLang[3];
		GameObject.Find("StoreText").GetComponent<Text>().text = currentLang[4];
		// GetInt returns 0 for a missing key, so a first run shows 0 exp.
		GameObject.Find("ShopInText").GetComponent<Text>().text = string.Format(currentLang[5],PlayerPrefs.GetInt("PlayerXP"));
		// The costs 300 and 150 are repeated in clickedBuyAll and clickedBuyProtect and must be
		// changed together.
		GameObject.Find("KillAllBuyText").GetComponent<Text>().text = string.Format(currentLang[6],300);
		GameObject.Find("ProtectBuyText").GetComponent<Text>().text = string.Format(currentLang[7],150);
		// Entries 8 and 9 are skipped here because the purchase handlers write them into the
		// popup.
		GameObject.Find("AboutInText").GetComponent<Text>().text = currentLang[10];
		GameObject.Find("AboutInText2").GetComponent<Text>().text = currentLang[11];
		GameObject.Find("CreditsInText").GetComponent<Text>().text = currentLang[12];
	}

    void Update()
	{

	}

    public void changeLevel()
	{
		// Loads the scene at build index 1.
		Application.LoadLevel(1);
	}

    public void clickedOKAY()
	{
		// Closes the popup that the purchase handlers open.
		warningSign.SetActive (false);
	}

    public void clickedBack()
	{
		StoreUI.SetActive (false);
		AboutUI.SetActive (false);
		CreditsUI.SetActive (false);
	}

    public void clickedBuyAll()
	{
		bool hasDone = false;

		// Without a stored PlayerXP key the purchase fails. For example, 450 XP becomes 150 and
		// KillBonus goes from 0 to 1, while 250 XP shows "Not enough XP!".
		if (PlayerPrefs.HasKey ("PlayerXP") && PlayerPrefs.GetInt ("PlayerXP") >= 300) {
			int currVal = PlayerPrefs.GetInt ("PlayerXP");
			currVal -= 300;
			PlayerPrefs.SetInt ("PlayerXP", currVal);
			// A missing KillBonus key reads as 0, so the first purchase stores 1.
			int killAllVal = PlayerPrefs.GetInt ("KillBonus") + 1;
			PlayerPrefs.SetInt ("KillBonus",killAllVal);
			hasDone = true;
		}

		if (!hasDone) {
			// Passing true includes inactive children, so the popup's text is found while the
			// popup is still hidden.
			warningSign.GetComponentInChildren<Text> (true).text = currentLang[8];
		} else {
			warningSign.GetComponentInChildren<Text> (true).text = currentLang[9];
			// The store header is refreshed only on success, because XP is unchanged otherwise.
			GameObject.Find ("ShopInText").GetComponent<Text> ().text = string.Format (currentLang [5], PlayerPrefs.GetInt ("PlayerXP"));
		}
		// The popup opens for both outcomes.
		warningSign.SetActive (true);
	}

    public void clickedBuyProtect()
	{
		bool hasDone = false;

		// Same flow at a cost of 150. For example, 200 XP leaves 50 and ProtectBonus goes up by
		// one.
		if (PlayerPrefs.HasKey ("PlayerXP") && PlayerPrefs.GetInt ("PlayerXP") >= 150) {
			int currVal = PlayerPrefs.GetInt ("PlayerXP");
			currVal -= 150;
			PlayerPrefs.SetInt ("PlayerXP", currVal);
			int protectVal = PlayerPrefs.GetInt ("ProtectBonus") + 1;
			PlayerPrefs.SetInt ("ProtectBonus",protectVal);
			hasDone = true;
		}

		if (!hasDone) {
			warningSign.GetComponentInChildren<Text> (true).text = currentLang[8];
		} else {
			warningSign.GetComponentInChildren<Text> (true).text = currentLang[9];
			GameObject.Find ("ShopInText").GetComponent<Text> ().text = string.Format (currentLang [5], PlayerPrefs.GetInt ("PlayerXP"));
		}
		warningSign.SetActive (true);
	}

    /// <summary>
    /// 0 opens the store and 1 opens About. Any other value, including out-of-range ones, opens
    /// Credits. After each call exactly one panel is active.
    /// </summary>
    public void clickedButon(int panel)
	{
		if (panel == 0) {
			StoreUI.SetActive (true);
			AboutUI.SetActive (false);
			CreditsUI.SetActive (false);
		} else if (panel == 1) {
			StoreUI.SetActive (false);
			AboutUI.SetActive (true);
			CreditsUI.SetActive (false);
		} else {
			StoreUI.SetActive (false);
			AboutUI.SetActive (false);
			CreditsUI.SetActive (true);
		}
	}
}
