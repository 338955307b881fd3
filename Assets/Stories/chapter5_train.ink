// Chapter 5: the train, first part; chapter 6 follows it (SceneData.followUpScene). Its answers go to the save.
VAR Love = 0
VAR VickyLastLine = ""
VAR ReasonForWall = "null"
VAR AngeloStory = ""
VAR PaolinaSleep = false
VAR PaolinaReply = ""
-> start

== start ==
# music_0 # ScrollingBackground
Paolina @ The train leaves tonight. # image_Paolina_1
Angelo @ Then tell me a story before it goes. # image_Angelo_1
* [Paolina @ A story about a wall.]
  ~ AngeloStory = "It was about a wall."
  ~ ReasonForWall = "ReasonWall1"
  ~ Love = Love + 2
* [Paolina @ A story about the sea.]
  ~ AngeloStory = "It was about the sea."
  ~ ReasonForWall = "ReasonWall2"
  ~ Love = Love + 1
- Angelo @ I will remember it. # UpdateLove # RegisterAngeloStory # RegisterReason
Paolina @ Will you sleep on the train?
* [Angelo @ Yes, I am tired.]
  ~ PaolinaSleep = true
  ~ PaolinaReply = "Sleep well."
* [Angelo @ No, I will watch the lights.]
  ~ PaolinaSleep = false
  ~ PaolinaReply = "Watch them for me."
- # RegisterSleep # RegisterPaolina
~ VickyLastLine = "See you on the other side."
~ Love = Love + 1
Paolina @ Goodbye, then. # RegisterVicky # UpdateLove
-> END
