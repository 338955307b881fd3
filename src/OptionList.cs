// Les reglages du menu options : chaque OptionMenuSlot a un type
public enum OptionList
{
    DELETE,
    DEFAULT,
    MUSICVOLUME,
    SFXVOLUME,
    AUDIOTYPE,
    FONTID,
    FONTSIZE,
    PARCFONTID,
    PARCFONTSIZE,
    HIDEVISUAL,
    FULLSCREEN,
    RESOLUTION,
    AUTOTEXT,
    TEXTSPEED,
    LANG,
    ALLOWDRAGDROP,
    PARCCURSORSENSITIVITY,
    COMMAND,
    RETURN,
    DEBUG,
    UNLOCKALLCHAPTERS
}
