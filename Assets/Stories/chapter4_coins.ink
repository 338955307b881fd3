// Chapter 4: two speakers at once, bubbles that flip, and last-resort choices.
-> start

== start ==
# music_0
Tim @ Heads or tails? # disablerepeat
# beginMultipleSpeakers
* [Tim @ Heads!]
* [Vicky @ Tails!]
- # endMultipleSpeakers
Vicky @ Let's flip the coins, then. # beginBubbleFlip
* [Tim @ Coin one: heads]
* [Tim @ Coin two: heads]
- # nolog
* [Tim @ Coin one: tails]
* [Tim @ Coin two: tails]
- Tim @ Enough flipping. # endBubbleFlip # enablerepeat
Vicky @ Do you want to stop?
* [Tim @ No. @ lastResort]
* [Tim @ Never! @ lastResort]
* [Tim @ ...Fine, yes. @ lastResort]
- Vicky @ Good. # stopmusic
-> END
