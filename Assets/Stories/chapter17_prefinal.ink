// Chapter 17: the pre-final chapter (SceneData.preFinalScene): from the park it wipes the island.
-> start

== start ==
# music_0 # ambiant_0
Giovanni @ The excavators are here. # image_Giovanni_1
Giovanni @ Nothing of the park will stay. # screenshake_1
Giovanni @ Click when you are ready.
# WaitForInput
Giovanni @ There. The island is empty. # stopallsounds # stopmusic_fade
-> END
