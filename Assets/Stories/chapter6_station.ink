// Chapter 6: the follow-up of chapter 5; it reads back what chapter 5 wrote in the save.
VAR VickyLastLine = ""
VAR ReasonForWall = "null"
VAR AngeloStory = ""
VAR PaolinaSleep = false
VAR PaolinaReply = ""
-> start

== start ==
# GetVickyValue # GetReasonValue # GetAngeloStoryValue # GetPaolinaValue
# music_0 # volumeMusic_50 # additionalambiant_0_1_fade
Angelo @ The train is gone. Her last words were: {VickyLastLine} # hardfixVolumeMusic_80
Angelo @ And she answered me: {PaolinaReply} # stopadditionalambiant_0_fade
Angelo @ The story was about the {AngeloStory}. # additionalambiant_0_0
* [Angelo @ Go home.]
* [Angelo @ Wait for the next train.]
- The station empties. # stopadditionalambiant_0
# stopallsounds
-> END
