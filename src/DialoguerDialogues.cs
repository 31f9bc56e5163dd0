/**
 * !!! DEPRECATED !!!
 * 
 * This file is used as a placeholder for the enums that should be generated
 * with the DialoguerDatabase GUI editor. References to this enum in other
 * files can be left in place, since it shouldn't be regenerated.
 * 
 **/

public enum DialoguerDialogues
{
  /// <summary>
  /// 0 is also the default value of any field of this type.
  /// </summary>
  None = 0, // Leave this in
  /// <summary>
  /// Numbers are explicit and skip 1; references compile to these numbers, so changing one breaks
  /// stored or compiled uses.
  /// </summary>
  IntroductionDialogue = 2,
  Temp = 3,
  Directions = 4,
  Bear = 5,
  Chick = 6,
  Turtle = 7,
  QuestDialogue = 8,
  BossDialogue = 9,
  CatFirstEncounter = 10,
  CatSECONDEncounter = 11,
  Jump_To_Balloon = 12,
  SlopeSlide = 13,
  Headbutt = 14,
  RotatePlatform_Dismount = 15,
  GoFishing = 16,
  Auto_Stick = 17,
  Go_Get_puzzle_piece = 18,
  Radish_Intro = 19,
  Puzzle_Explain = 20,
  Accessory_Explain = 21,
  Get_treasure = 22,
  PushPull = 23,
  Be_careful = 24,
  Fetch_Me_Anvil = 25,
  Switch_Somewhere = 26,
  Slide_In_Final_Gmae = 27,
  Raining_bombs = 28,
  tank_control = 29,
  Eric_turtle = 30,
  turtle_brother = 31,
  HeadButtItem = 32,
  MiniBoss = 33,
  AnvilItem = 34,
  GotHeadButt = 35,
  gotMustache = 36,
  GettingHeadButt = 37,
  Kickstarter = 38
}
