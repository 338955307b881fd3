// Chapter 0: the first memory. InkManager shows the mouse tutorial on its lines until the first choice.
-> start

== start ==
# music_0 # ambiant_0
The sun rises over a small island. # image_Tim_0
Tim @ Hello! Click anywhere to hear what comes next. # image_Tim_1 # sound_0
Vicky @ One more click, and the story goes on. # image_Vicky_1
Tim @ When we disagree, you choose for me.
* [Tim @ Let's build a park here.]
* [Tim @ Let's go back home.]
- Vicky @ Either way, the day begins. # stopambiant
# stopmusic
-> END
