// Chapter 2: a localized chapter (SceneData.useLocalization): each line is a key of Localization.tsv.
-> start

== start ==
# ambiant_0_fade # music_0_fade
Ch2Line1 # auto_1
Tim @ Ch2Line2 # image_Tim_2_fade
Vicky @ Ch2Line3 # image_Vicky_2_fade_0,5
Tim @ Ch2Line4 # endAuto
* [Tim @ Ch2Choice1 @ preview_Tim_3]
* [Tim @ Ch2Choice2 @ preview_Vicky_3]
- Vicky @ Ch2Line5 # stopambiant_fade
# stopmusic
-> END
