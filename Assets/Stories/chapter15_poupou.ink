// Chapter 15: the school of Poupou; its name and title are written in the save ({0} and {1} in chapters 15 and 18).
VAR PoupouName = "PoupouName1"
VAR PoupouTitle = "PoupouTitle1"
-> start

== start ==
# music_0
Poupou @ A new pupil! What shall we call you? # image_Poupou_1
* [Poupou @ Call me Poupou the Brave.]
  ~ PoupouName = "PoupouName1"
  ~ PoupouTitle = "PoupouTitle1"
* [Poupou @ Call me Pouplume the Wise.]
  ~ PoupouName = "PoupouName2"
  ~ PoupouTitle = "PoupouTitle2"
- # RegisterPoupou
Poupou @ Then I am {0}, {1}. # image_Poupou_2
Poupou @ The excavator stops at the school gate. # stopmusic
-> END
