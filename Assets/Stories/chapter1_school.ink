// Chapter 1: the school (SceneData.useLocalization). Ranks of Tim and Augustin are written in the save ({0} and {1} in Ch1Line3).
VAR RankTim = "RankTim0"
VAR RankAugustin = "RankAugustin0"
-> start

== start ==
# music_0 # bubblemood_1
Augustin @ Class! Today I hand out the ranks. # image_Augustin_1 # screenshake
Tim @ Which rank do I get? # pause_1
* [Tim @ I want to be the captain. @ bubblemood_2]
  ~ RankTim = "RankTim1"
* [Tim @ I want to be the cook.]
  ~ RankTim = "RankTim2"
- # RegisterTim # bubblemood_0
~ RankAugustin = "RankAugustin1"
Augustin @ Ch1Line3 # RegisterAugustin # screenshake_0,5
A whisper that nobody writes in the journal. # nolog
Tim @ Off we go. # stopmusic_fade
-> END
