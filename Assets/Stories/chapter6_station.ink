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
Angelo @ The train is gone. I can still hear her: {VickyLastLine} # hardfixVolumeMusic_80
Angelo @ And her answer: {PaolinaReply} # stopadditionalambiant_0_fade
Angelo @ I keep the story she told me. {AngeloStory} # additionalambiant_0_0
* [Angelo @ Go home.]
* [Angelo @ Wait for the next train.]
- The station empties. # stopadditionalambiant_0
# stopallsounds # stopmusic
-> END
