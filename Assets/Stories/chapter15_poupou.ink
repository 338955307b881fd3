// Chapter 15: the school of Poupou (SceneData.useLocalization); its name and title are written in the save ({0} and {1} in Ch15Line2, Ch18Line2).
VAR PoupouName = "PoupouName1"
VAR PoupouTitle = "PoupouTitle1"
-> start

== start ==
# music_0
Poupou @ A new pupil! What shall we call you? # image_Poupou_1
* [Poupou @ Call me Poupou the Great.]
  ~ PoupouName = "PoupouName1"
  ~ PoupouTitle = "PoupouTitle1"
* [Poupou @ Call me Pouplume the Wise.]
  ~ PoupouName = "PoupouName2"
  ~ PoupouTitle = "PoupouTitle2"
- # RegisterPoupou
Poupou @ Ch15Line2 # image_Poupou_2
Poupou @ The excavator stops at the school gate. # stopmusic
-> END
