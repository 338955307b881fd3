/*
 * Holds the single save file that carries both player settings and story and park progress. It
 * loads that file from the persistent data folder on Awake and creates a default one when none
 * exists. Menu slots call ModifySetting, which routes each option type to a small cycle or toggle
 * method that edits gameData, then refreshes the slot preview, raises OnOptionChanged and writes
 * the JSON back to disk. GetOptionValueText builds each option's display text from the same
 * gameData fields, so every cycle method must keep its value within the steps that lookup can
 * label. Audio and screen changes are pushed straight to AudioManager and Screen as they happen.
 */
using UnityEngine;
using System.IO;
using Wednesday.Localization;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Experimental.Rendering.Universal;



public class OptionMenu : MonoBehaviour
{
    /// <summary>
    /// gameData is the one object serialized to disk; settings and progress live side by side, so
    /// resetting one part must leave the other fields as they are.
    /// </summary>
    [HideInInspector]
    public SaveData gameData = new SaveData();
    /// <summary>
    /// Supplies default values, font lists, the maximum font size and per-letter auto-text timings;
    /// several methods index its arrays with values stored in gameData.
    /// </summary>
    public SettingsData baseSettings;

    private string path;
    private string persistentDataPath;
    /// <summary>
    /// The file every Load and Save uses; SetPaths points it at the persistent data location.
    /// </summary>
    private string currentPath;

    /// <summary>
    /// The first OptionMenu to wake becomes Instance, and other classes such as the park camera
    /// read settings through it.
    /// </summary>
    public static OptionMenu Instance = null;
  
    /// <summary>
    /// gameData.currentResolution stores an index into this table rather than the size itself, so 0
    /// selects 1920x1080 and the table length decides where ChangeResolution wraps.
    /// </summary>
    static (int, int)[] allowedResolutions = { (1920, 1080), (1600, 900), (1536, 864), (1440, 900), (1366, 768), (1280, 720) };

    public delegate void OptionChanged();
    /// <summary>
    /// Raised after any option changes, through ModifySetting or ChangeOptionFromOutside, so
    /// listeners can re-read gameData; it carries no payload.
    /// </summary>
    public static event OptionChanged OnOptionChanged;

    public static (int x, int y) GetResolution(int id)
    {
        return allowedResolutions[id];
    }
    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }

        // Paths must be set before Load, since Load reads currentPath; the fullscreen flag is
        // applied only once the loaded or default data is in place.
        SetPaths();

        Load();
        SetFullScreen();
    }

    void SetPaths()
    {
        path = Application.dataPath + Path.AltDirectorySeparatorChar + "gamedata.json";
        persistentDataPath = Application.persistentDataPath + Path.AltDirectorySeparatorChar + "gamedata.json";

        currentPath = persistentDataPath;

    }

    public void CreateSaveData()
    {
        // A fresh SaveData is filled with default settings first and then with blank progress;
        // ResetSaveData ends with Save, so a new file exists on disk once this returns.
        gameData = new SaveData();
        gameData.gameBeaten = false;

        SetDefaultSettings();
        ResetSaveData();
    }

    /// <summary>
    /// Clears story and park progress back to a new game but leaves the settings fields and
    /// gameBeaten untouched, then saves. The three per-scene arrays are rebuilt with 30 entries
    /// each, so scene IDs used with IsSceneSeen must stay below 30.
    /// </summary>
    public void ResetSaveData()
    {

        gameData.parcInited = false;
        gameData.currentDay = 0;
        gameData.money = baseSettings.startMoney;

        gameData.scenesSeen = new bool[30];
        for(int i=0;i<gameData.scenesSeen.Length;i++)
        {
            gameData.scenesSeen[i] = false;
        }

        gameData.scenesFinished = new bool[30];
        for (int i = 0; i < gameData.scenesFinished.Length; i++)
        {
            gameData.scenesFinished[i] = false;
        }

        gameData.historyChapter = new string[30];
        for (int i = 0; i < gameData.historyChapter.Length; i++)
        {
            gameData.historyChapter[i] = "";
        }

        gameData.debrisID = null;
        gameData.debrisPosition = null;
        gameData.parcDestroyed = false;
        gameData.numberOfAttraction = 0;
        gameData.numberOfDecoration = 0;
        gameData.tutoPauseSeen = false;
        gameData.ReasonForWall = "null";

        gameData.angeloStory = "";
        
        gameData.PoupouName = "";
        gameData.PoupouTitle = "";
        gameData.paolinaReply = "";

        Save();

    }

    /// <summary>
    /// Copies each setting from baseSettings into gameData without touching progress and without
    /// applying anything to audio or screen; RevertToDefaultSettings does that step. Resolution
    /// returns to index 0 and drag and drop to enabled.
    /// </summary>
    public void SetDefaultSettings()
    {
        Debug.Log("set default");
        gameData.musicVolume = baseSettings.musicVolume;
        gameData.soundEffectVolume = baseSettings.sfxVolume;
        gameData.currentFont = baseSettings.currentFont;
        gameData.currentParcFont = baseSettings.currentParcFont;
        gameData.fontSize = baseSettings.fontSize;
        gameData.parcFontSize = baseSettings.parcFontSize;
        gameData.language = (int)baseSettings.language;
        gameData.mouseSensitivity = baseSettings.mouseSensitivity;
        gameData.ParcCursorSpeed = baseSettings.ParcCursorSpeed;
        gameData.hideVisual = baseSettings.hideVisual;
        gameData.dialogAutoSpeed = baseSettings.dialogAutoSpeed;
        gameData.dialogAuto = baseSettings.dialogAuto;
        gameData.soundStereo=baseSettings.soundStereo;
        gameData.fullscreen=baseSettings.fullscreen;
        gameData.currentResolution=0;
        gameData.allowDragDrop=true;
        gameData.ParcCursorSpeed = baseSettings.ParcCursorSpeed;

    }
    public void Load()
    {

        // When the file exists, it replaces gameData wholesale with what JsonUtility reads back.
        // When it is missing, CreateSaveData builds and saves a default file.
        if (File.Exists(currentPath))
        {
            using (StreamReader r = new StreamReader(currentPath))
            {
                string json = r.ReadToEnd();
                gameData = JsonUtility.FromJson<SaveData>(json);
                Debug.Log("load data");
            }
        }
        else
        {
            Debug.Log("create data");
            CreateSaveData();
        }
    }
    public void Save()
    {
        // The check needs a GameManager; when there is none, saving proceeds.
        if (GameManager.Instance != null && GameManager.Instance.UI.IsInState("vignette"))
        {
            return; //Dont save while in shop vignette, player could always exit with escape afteraward
        }

        Debug.Log("Saving data at " + currentPath);
        string json = JsonUtility.ToJson(gameData);
        // StreamWriter with a path overwrites the whole file, so each save replaces the previous
        // JSON rather than appending to it.
        using (StreamWriter file = new StreamWriter(currentPath))
        {
            file.Write(json);
        }
    }

    /// <summary>
    /// Builds the label shown next to a menu slot from the current gameData; option types with no
    /// case, such as the action entries, get an empty string.
    /// </summary>
    public string GetOptionValueText(OptionList type)
    {
        string text = "";
        switch (type)
        {
            case OptionList.MUSICVOLUME:
                // Volume is stored from 0 to 1, so 0.7 is shown as "70%".
                text = Mathf.RoundToInt(gameData.musicVolume * 100) + "%";
                break;
            case OptionList.AUDIOTYPE:
                if(gameData.soundStereo)
                {
                    text = "Stereo";
                }
                else
                {
                    text = "Mono";
                }
                break;
            case OptionList.SFXVOLUME:
                text = Mathf.RoundToInt(gameData.soundEffectVolume * 100) + "%";
                break;
            case OptionList.FULLSCREEN:
                if(gameData.fullscreen)
                {
                    text = Localization_Manager.Get_Text("ButtonYes");
                }
                else
                {
                    text = Localization_Manager.Get_Text("ButtonNo");
                }
                break;
            case OptionList.HIDEVISUAL:
                if (gameData.hideVisual == false)
                {
                    text = Localization_Manager.Get_Text("ButtonNo");
                }
                else
                {
                    text = Localization_Manager.Get_Text("ButtonYes");
                }
                break;
            case OptionList.AUTOTEXT:
                if (gameData.dialogAuto == true)
                {
                    text = Localization_Manager.Get_Text("ButtonYes");
                }
                else
                {
                    text = Localization_Manager.Get_Text("ButtonNo");
                }
                break;
            case OptionList.TEXTSPEED:
                // dialogAutoSpeed runs from 0 to 2, so adding 1 yields the keys TextSpeed1 to
                // TextSpeed3.
                text = Localization_Manager.Get_Text("TextSpeed"+(gameData.dialogAutoSpeed+1));
                break;
            case OptionList.LANG:
                // The language label comes from the active localization table itself, so it
                // follows whichever language is loaded.
                text = Localization_Manager.Get_Text("LangKey");
                break;
            case OptionList.FONTID:
                text = baseSettings.fonts[gameData.currentFont].name;
                break;
            case OptionList.FONTSIZE:
                text = Localization_Manager.Get_Text(GetFontSizeText(gameData.fontSize));
                break;
            case OptionList.PARCFONTID:
                text = baseSettings.parcFonts[gameData.currentParcFont].name;
                break;
            case OptionList.PARCFONTSIZE:
                text = Localization_Manager.Get_Text(GetFontParcSizeText(gameData.parcFontSize));
                break;
            case OptionList.RESOLUTION:
                var res = GetResolution(gameData.currentResolution);
                text = res.x + "x" + res.y;
                break;
            case OptionList.ALLOWDRAGDROP:
                if(gameData.allowDragDrop)
                {
                    text = Localization_Manager.Get_Text("ButtonYes");
                }
                else
                {
                    text = Localization_Manager.Get_Text("ButtonNo");
                }
                break;
            case OptionList.PARCCURSORSENSITIVITY:
                // Cursor speed normally takes only the four steps set by ChangeCursorSpeed; any
                // other stored value leaves the label empty.
                if(gameData.ParcCursorSpeed == 250)
                {
                    text = Localization_Manager.Get_Text("TextSpeed1");
                }
                if (gameData.ParcCursorSpeed == 500)
                {
                    text = Localization_Manager.Get_Text("TextSpeed2");
                }
                if (gameData.ParcCursorSpeed == 750)
                {
                    text = Localization_Manager.Get_Text("TextSpeed3");
                }
                if (gameData.ParcCursorSpeed == 1000)
                {
                    text = Localization_Manager.Get_Text("TextSpeed4");
                }
                break;
        }

        return text;
    }

    /// <summary>
    /// Gives the on/off state for the four toggle options; every other type reports false.
    /// </summary>
    public bool GetOptionValue(OptionList type)
    {

        switch (type)
        {
            case OptionList.FULLSCREEN:
                return gameData.fullscreen;
            case OptionList.HIDEVISUAL:
                return gameData.hideVisual;
            case OptionList.AUTOTEXT:
                return gameData.dialogAuto;
            case OptionList.ALLOWDRAGDROP:
                return gameData.allowDragDrop;
        }

        return false;
    }

    /// <summary>
    /// Maps a stored font size to a localization key, from 24 for TextSize1 up to 64 for TextSize6
    /// in steps of 8; a size off that grid yields an empty key.
    /// </summary>
    public string GetFontSizeText(int fontsize)
    {
        string text="";
        switch (fontsize)
        {
            case 24:
                text = "TextSize1";
                break;
            case 32:
                text = "TextSize2";
                break;
            case 40:
                text = "TextSize3";
                break;
            case 48:
                text = "TextSize4";
                break;
            case 56:
                text = "TextSize5";
                break;
            case 64:
                text = "TextSize6";
                break;

        }
        return text;
    }

    /// <summary>
    /// Park text uses a narrower set: 40, 48, 56 and 64 map to TextSize2, 3, 5 and 6, which fits
    /// the 40-point restart in IncreaseParcFontSize.
    /// </summary>
    public string GetFontParcSizeText(int fontsize)
    {
        string text = "";
        switch (fontsize)
        {
            case 40:
                text = "TextSize2";
                break;
            case 48:
                text = "TextSize3";
                break;
            case 56:
                text = "TextSize5";
                break;
            case 64:
                text = "TextSize6";
                break;

        }
        return text;
    }

    /// <summary>
    /// Entry point for an activated menu slot: each option type advances its value by one step or
    /// runs its action.
    /// </summary>
    public void ModifySetting(OptionMenuSlot slot)
    {
        switch (slot.type)
        {
            case OptionList.DELETE: DeleteSave(); break;
            case OptionList.DEFAULT: RevertToDefaultSettings(); break;
            case OptionList.MUSICVOLUME: IncreaseVolume(); break;
            case OptionList.SFXVOLUME: IncreaseSFXVolume(); break;
            case OptionList.FONTID: ChangeFont(); break;
            case OptionList.FONTSIZE: IncreaseFontSize(); break;
            case OptionList.HIDEVISUAL: HideVisual(); break;
            case OptionList.FULLSCREEN: ToggleFullScreen(); break;
            case OptionList.AUTOTEXT: ToggleAutoText(); break;
            case OptionList.TEXTSPEED: ChangeAutoTextSpeed(); break;
            case OptionList.LANG: ChangeLang(); break;
            case OptionList.AUDIOTYPE: ChangeAudioOutput(); break;
            case OptionList.RETURN: GameManager.Instance.UI.settingsView.ExitCategory(); break;
            case OptionList.PARCFONTID: ChangeParcFont(); break;
            case OptionList.PARCFONTSIZE: IncreaseParcFontSize(); break;
            case OptionList.RESOLUTION: ChangeResolution(); break;
            case OptionList.DEBUG: CheatCode(); break;
            case OptionList.UNLOCKALLCHAPTERS: UnlockAllChapters(); break;
            case OptionList.ALLOWDRAGDROP: ToggleDragAndDrop(); break;
            case OptionList.PARCCURSORSENSITIVITY: ChangeCursorSpeed(); break;
            case OptionList.COMMAND: GameManager.Instance.UI.settingsView.OpenCommandWindow(); break;
        }

        // Every option except RETURN refreshes its preview, notifies listeners and is saved at
        // once; RETURN only leaves the category, so nothing is written.
        if (slot.type != OptionList.RETURN)
        {
            slot.UpdateValuePreview();
            if (OptionMenu.OnOptionChanged != null)
            {
                OptionMenu.OnOptionChanged();
            }
            this.Save();

        }

        // While in the park, its UI is rebuilt so font and size changes show at once.
        if(GameManager.Instance.UI.IsInState("park"))
        {
            GameManager.Instance.UI.parcUI.InitUI();
        }
    }

    /// <summary>
    /// Raises OnOptionChanged without saving, for code that edits gameData directly and only needs
    /// listeners to refresh.
    /// </summary>
    public void ChangeOptionFromOutside()
    {
        if (OptionMenu.OnOptionChanged != null)
        {
            OptionMenu.OnOptionChanged();
        }
    }
    

    public void ChangeAudioOutput()
    {
        gameData.soundStereo=!gameData.soundStereo;
    }

    public void ChangeLang()
    {
        // Languages cycle EN, FR, DE, ES, PT and back to EN; a stored value outside these five is
        // left as it is.
        if(gameData.language==(int)LANGUAGE.EN)
        {
            gameData.language = (int)LANGUAGE.FR;
        }
        else if (gameData.language==(int)LANGUAGE.FR)
        {
            gameData.language=(int)LANGUAGE.DE;
        }
        else if (gameData.language==(int)LANGUAGE.DE)
        {
            gameData.language=(int)LANGUAGE.ES;
        }
        else if(gameData.language==(int)LANGUAGE.ES)
        {
            gameData.language = (int)LANGUAGE.PT;
        }
        else if (gameData.language == (int)LANGUAGE.PT)
        {
            gameData.language =(int)LANGUAGE.EN;
        }
    }

    public void ChangeAutoTextSpeed()
    {
        gameData.dialogAutoSpeed++;

        // Cycles 0, 1, 2, 0, matching the three timePerLetter entries read by GetAutoTextSpeed.
        if(gameData.dialogAutoSpeed>2)
        {
            gameData.dialogAutoSpeed = 0;
        }
    }

    public void ToggleAutoText()
    {
        gameData.dialogAuto = !gameData.dialogAuto;
    }

    public void ToggleDragAndDrop()
    {
        gameData.allowDragDrop = !gameData.allowDragDrop;
    }


    public void ChangeResolution()
    {
        gameData.currentResolution++;

        // With six entries, index 5 becomes 6, which wraps to 0; the new size is applied at once
        // with the current fullscreen flag.
        if(gameData.currentResolution >= allowedResolutions.Length)
        {
            gameData.currentResolution = 0;
        }

        SetScreenResolution();
    }

    public void SetScreenResolution()
    {
        var res = GetResolution(gameData.currentResolution);
        Screen.SetResolution(res.x,res.y, gameData.fullscreen);
    }
    public void ToggleFullScreen()
    {
        gameData.fullscreen = !gameData.fullscreen;
        SetFullScreen();
    }

    public void SetFullScreen()
    {
        // Only the fullscreen flag changes here; the window size is left to SetScreenResolution.
        Screen.fullScreen = gameData.fullscreen;
    }

    public void HideVisual()
    {
        gameData.hideVisual = !gameData.hideVisual;
    }

    public void IncreaseFontSize()
    {
        // Steps 8 points at a time and restarts at 32 once past baseSettings.maxFontSize; with a
        // maximum of 64, 56 goes to 64, and 64 goes to 72, which wraps to 32.
        gameData.fontSize += 8;
        if (gameData.fontSize > baseSettings.maxFontSize)
        {
            gameData.fontSize = 32;
        }
    }

    public void IncreaseParcFontSize()
    {
        // Same stepping as the dialogue font but restarting at 40, the smallest size
        // GetFontParcSizeText can label.
        gameData.parcFontSize += 8;
        if (gameData.parcFontSize > baseSettings.maxFontSize)
        {
            gameData.parcFontSize = 40;
        }
    }

    public void ChangeFont()
    {
        gameData.currentFont++;
        // Wraps to the first font after the last entry of baseSettings.fonts, keeping currentFont
        // a valid index for GetOptionValueText.
        if (gameData.currentFont > baseSettings.fonts.Length - 1)
        {
            gameData.currentFont = 0;
        }
    }
    public void ChangeParcFont()
    {
        gameData.currentParcFont++;
        if (gameData.currentParcFont > baseSettings.parcFonts.Length - 1)
        {
            gameData.currentParcFont = 0;
        }
    }

    public void IncreaseVolume()
    {
        {

            // Rounding to two decimals keeps repeated 0.1 steps on exact hundredths, so the label
            // reads cleanly and float error cannot push the value just past 1 and skip the 100%
            // step; from 1.0, the next step gives 1.1, which wraps to 0.
            float volume = gameData.musicVolume + 0.1f;

            volume = Mathf.Round(volume * 100) / 100f;

            gameData.musicVolume = volume;


            if (gameData.musicVolume > 1f)
            {
                gameData.musicVolume = 0;
            }


            SetVolume();
        }
    }

    /// <summary>
    /// Music and ambient sources are scaled by AudioManager.fadeFactor so an active fade is kept,
    /// while the sound effect source takes its volume unscaled.
    /// </summary>
    public void SetVolume()
    {
        AudioManager.Instance.BGMSource.volume = gameData.musicVolume * AudioManager.Instance.fadeFactor;
        
        AudioManager.Instance.parcIntroSource.volume = gameData.musicVolume * AudioManager.Instance.fadeFactor;
        AudioManager.Instance.parcLoopSource.volume = gameData.musicVolume * AudioManager.Instance.fadeFactor;
        
        AudioManager.Instance.AmbiantSource.volume = gameData.musicVolume * AudioManager.Instance.fadeFactor;


        for(int i=0;i< AudioManager.Instance.AdditionalAmbiantSources.Length;i++)
        {
            AudioManager.Instance.AdditionalAmbiantSources[i].volume = gameData.musicVolume * AudioManager.Instance.fadeFactor;
        }

        AudioManager.Instance.SoundSource.volume = gameData.soundEffectVolume;
    }

    public void IncreaseSFXVolume()
    {
        float volume = gameData.soundEffectVolume + 0.1f;

        volume = Mathf.Round(volume * 100) / 100f;

        gameData.soundEffectVolume = volume;

        if (gameData.soundEffectVolume > 1)
        {
            gameData.soundEffectVolume = 0;
        }


        // Only the sound effect source is updated here; music sources are handled by SetVolume.
        AudioManager.Instance.SoundSource.volume = gameData.soundEffectVolume;
    }

    /// <summary>
    /// Restores default settings, saves, and reapplies volume, fullscreen and resolution so the
    /// game matches the stored values, then redraws the option list.
    /// </summary>
    public void RevertToDefaultSettings()
    {

        SetDefaultSettings();
        this.Save();
        this.SetVolume();
        this.SetFullScreen();
        this.SetScreenResolution();
        GameManager.Instance.UI.settingsView.RefreshOptions();
    }

    /// <summary>
    /// Wipes progress but keeps settings; the park loading view and the journal are reset to match.
    /// Outside the main menu, the open views close, park music stops and the game returns to the
    /// menu.
    /// </summary>
    public void DeleteSave()
    {
        Debug.Log("delete save");

        this.ResetSaveData();
        GameManager.Instance.UI.orcoParcLoadingView.Reset();
        GameManager.Instance.UI.journalView.ForceResetChapters();

        if (!GameManager.Instance.UI.IsInState("mainMenu"))
        {
            UIView.CloseActiveViews();
            AudioManager.Instance.parcIntroSource.Stop();
            AudioManager.Instance.parcLoopSource.Stop();
            GameManager.Instance.ReturnToMenu();
        }

    }

    public float GetAutoTextSpeed()
    {
        // Values 0 and 1 pick the matching timePerLetter entry; any other value falls through to
        // the third one.
        if(gameData.dialogAutoSpeed==0)
        {
            return baseSettings.timePerLetter[0];
        }
        else if(gameData.dialogAutoSpeed==1)
        {
            return baseSettings.timePerLetter[1];
        }
        else
        {
            return baseSettings.timePerLetter[2];
        }
    }

    public void CheatCode()
    {
        // Acts only once the park has been initialised: it unlocks every attraction and
        // decoration, adds 500 money and rebuilds the park lists when a ParcManager exists. It
        // does not save on its own; ModifySetting saves afterwards.
        if (!(Instance.gameData.parcInited))
            return;
        for (int i = 0; i < Instance.gameData.attractionUnlockSave.Length; i++)
        {
            Instance.gameData.attractionUnlockSave[i] = true;
        }
        for (int i = 0; i < Instance.gameData.decoUnlockSave.Length; i++)
        {
            Instance.gameData.decoUnlockSave[i] = true;
        }
        
        Instance.gameData.money += 500;

        if(ParcManager.Instance != null)
        {
            ParcManager.Instance.GenerateAttractionList();
            ParcManager.Instance.GenerateDecorationList();
        }
    }

    public void UnlockAllChapters()
    {
        // Marks every scene finished and unlocks every attraction, then saves directly.
        for (int i = 0; i < Instance.gameData.scenesFinished.Length; i++)
        {
            Instance.gameData.scenesFinished[i] = true;
        }

        for (int i = 0; i < Instance.gameData.attractionUnlockSave.Length; i++)
        {
            Instance.gameData.attractionUnlockSave[i] = true;
        }

        if (ParcManager.Instance != null)
        {
            ParcManager.Instance.GenerateAttractionList();
        }

        Save();

    }

    /// <summary>
    /// attractionID indexes attractionUnlockSave directly, so it must be within that array.
    /// </summary>
    public void UnlockAttraction(int attractionID)
    {
        gameData.attractionUnlockSave[attractionID] = true;
    }

    public void LockAttraction(int attractionID)
    {
        gameData.attractionUnlockSave[attractionID] = false;
    }

    /// <summary>
    /// Linear scan of slotSave, true when any slot holds this attraction ID.
    /// </summary>
    public bool IsAttractionSlotted(int attractionID)
    {
        for (int i = 0; i < gameData.slotSave.Length; i++)
        {
            if (gameData.slotSave[i] == attractionID)
            {
                return true;
            }
        }
        return false;
    }
    public bool IsAttractionUnlocked(int attractionID)
    {
        return gameData.attractionUnlockSave[attractionID];
    }

    public bool IsSceneSeen(int sceneID)
    {
        return gameData.scenesSeen[sceneID];
    }

    public void ChangeCursorSpeed()
    {
        // Steps through 250, 500, 750 and 1000 and then back to 250, the four values
        // GetOptionValueText can label.
        gameData.ParcCursorSpeed += 250;

        if (gameData.ParcCursorSpeed > 1000)
        {
            gameData.ParcCursorSpeed = 250;
        }
    }

    
}
