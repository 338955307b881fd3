// Chapter 3: a QTE (locked choices), choices at special positions, bubbles without arrows.
-> start

== start ==
# music_0 # ambiant_0
Neil @ The rope is breaking! # image_Neil_1 # screenshake
Neil @ Grab it, quick! # beginQTE # specialposition # acaude
* [Tim @ Grab the rope @ position_0]
* [Tim @ Let go @ lock @ position_1]
* [Tim @ Scream @ lock @ position_2]
- Neil @ Phew. You held on. # endQTE # endAcaude
Neil @ Next time, bring gloves. # stopallsounds # stopmusic
-> END
