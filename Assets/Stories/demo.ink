// The demo's chapter: a short memory of the park for the Steam demo.
-> start

== start ==
# music_0
Tim @ This is only a taste of the island. # image_Tim_1
* [Tim @ I want more.]
* [Tim @ That was enough.]
- Tim @ The full park opens soon. # stopmusic
-> END
