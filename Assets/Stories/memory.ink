// A short memory shared by several attractions' chapters.
-> start

== start ==
# music_0
A memory of the island comes back. # image_Tim_1
Tim @ I remember this place.
* [Tim @ It was fun.]
* [Tim @ It was strange.]
- Tim @ Let's keep going. # stopmusic
-> END
