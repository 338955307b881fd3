// Chapter 18: the final chapter (SceneData.isFinalScene, useLocalization): from the park it ends in the final credits.
VAR PoupouName = ""
VAR PoupouTitle = ""
-> start

== start ==
# GetPoupouValue # novoice
# music_0 # startNeil
Neil @ The island is empty now. # image_Neil_1 # startNeilScroll_4
Neil @ Ch18Line2
# waitEndLoopNeil
Neil @ It was a good park. The end.
-> END
