/// <summary>
/// Numbers every sound clip, grouped into regions by area. Each value is set by hand, so the
/// declared order is not the numeric order, and a new member needs a number no other member uses.
/// </summary>
public enum AudioClipName
{
    #region common
    btn_click = 0,
    msg_wnd_open = 1,
    msg_wnd_close = 2,
    optn_wnd_open = 3,
    optn_wnd_close = 4,
    #endregion

    #region polyplanets
    mushroom_click = 5,
    mouse_click = 6,
    snowman_click = 7,
    mummy_click = 8,
    sweety_click = 9,
    medusa_click = 10,
    spaceman_click = 11,
    #endregion

    #region world_planet_1
    bush_click = 12,
    tree_click = 13,
    stump_click = 14,
    hay_click = 15,
    wheat_click = 16,
    pumpkin_click = 17,
    footstep_click = 18,
    #endregion

    #region world_planet_2
    coco_click = 19,
    cactus_click = 20,
    candy_click = 21,
    armature_click = 22,
    #endregion

    #region world_planet_3
    pearl_click = 23,
    startfish_click = 24,
    coral_click = 25,
    seaweed_click = 26,
    #endregion

    #region world_planet_4
    spaceship_click = 27,
    meteor_click = 28,
    flag_click = 29,
    /// <summary>
    /// The numbering skips 30: flag_click is 29 and volcano_click is 31, so casting 30 to
    /// AudioClipName yields a value with no name.
    /// </summary>
    volcano_click = 31,
    antenna_click = 32,
    locked_block_click = 33,
    block_unlocking = 34,
    #endregion

    #region animations

    location_changed = 35,

    #endregion

    #region sounds

    level_start = 36,
    new_item_appear = 37,
    items_swapping = 38,
    items_matched = 39,
    items_wrong_swap = 40,

    #region specials
    butterfly_create = 41,
    line_bomb_create = 42,
    bomb_create = 43,
    universal_bomb_create = 44,
    color_bomb_create = 45,

    /// <summary>
    /// butterfly_use_1 is 46, and its second variant, butterfly_use_2, sits far away at 88 in a
    /// later region.
    /// </summary>
    butterfly_use_1 = 46,
    line_bomb_use = 47,
    bomb_use = 48,
    universal_bomb_use = 49,
    color_bomb_use = 50,
    #endregion

    #region boosters

    bottle_use = 51,
    /// <summary>
    /// lollypop_clicked starts at 64, not 52, because 52 to 63 belong to members declared further
    /// down, from special_items_matched through shuffling.
    /// </summary>
    lollypop_clicked = 64,
    lollypop_used = 65,
    lollypopx_clicked = 66,
    lollypopx_used = 67,

    #endregion

    #region level status
    level_failed = 68,
    no_moves_wnd_show = 69,

    level_done = 70,
    goal_achieved_wnd_show = 71,

    win_wnd_star_achieved = 72,
    /// <summary>
    /// special_items_matched is 52, lower than every other member of this region, since values
    /// follow their explicit numbers and not their position.
    /// </summary>
    special_items_matched = 52,

    moves_bought = 73,

    #endregion

    goal_start_fly = 53,
    goal_arrived = 54,

    #region goals & obstacles

    cage_broken = 55,
    ice_broken = 56,
    stone_broken = 57,
    chocolate_broken = 58,
    bear_saved = 59,

    #endregion


    star_achieved1 = 60,
    star_achieved2 = 61,
    star_achieved3 = 62,


    shuffling = 63,

    /// <summary>
    /// chocolate_grow at 74 follows moves_bought at 73 numerically, though it is declared after the
    /// star and shuffling clips.
    /// </summary>
    chocolate_grow = 74,

    #region notifications
    enc_notif_cool = 75,
    enc_notif_very_cool = 76,
    enc_notif_delicious = 77,
    end_notif_perfect = 78,
    /// <summary>
    /// The notification clips leave their run at 75 to 78, with shuffling_notification at 89 and
    /// bonus_items_add at 94, numbers that fall among the next region's values.
    /// </summary>
    shuffling_notification = 89,
    bonus_items_add = 94,
    #endregion

    #endregion

    #region new_clips_march_2016

    /// <summary>
    /// goal_bears is 80; no member uses 79 or 81 to 83.
    /// </summary>
    goal_bears = 80,
    soda_crush = 84,
    main_theme = 85,
    game_theme = 86,
    pitcher_click = 87,

    butterfly_use_2 = 88,

    new_level_open = 90,

    btn_click_2 = 91,

    menu_open = 92,

    menu_close = 93,

    universal_bomb_act = 95,

    color_bomb_act = 96,

    blanket_full = 97,

    blocker_timer = 98,

    lollypop_picked = 99,

    #endregion

    #region april_2016

    angel_click = 100,
    /// <summary>
    /// avatar_move is 102, leaving 101 unused; 108 and 109, before korovka_out at 110, are unused
    /// too.
    /// </summary>
    avatar_move = 102,
    book_click = 103,
    clock_click = 104,
    field_move = 105,
    fish_click = 106,
    harp_click = 107,
    korovka_out = 110,
    krug_click = 111,
    maria = 112,
    mask_click = 113,
    mount_click = 114,
    music_level_show = 115,
    pillow_click = 116,
    raduga_click = 117,
    rakushka_click = 118,
    seagull_click = 119,
    ship_click = 120,
    tutorial_1 = 121,
    tutorial_2 = 122,
    tutorial_3 = 123,
    tutorial_4 = 124,
    tutorial_5 = 125,
    undership_click = 126,
    wrong = 127,

    /// <summary>
    /// The twelve bonus_items_add_n clips are numbered 127 plus their suffix n, so
    /// bonus_items_add_5 is 127 + 5 = 132 and bonus_items_add_12 is 139.
    /// </summary>
    bonus_items_add_1 = 128,
    bonus_items_add_2 = 129,
    bonus_items_add_3 = 130,
    bonus_items_add_4 = 131,
    bonus_items_add_5 = 132,
    bonus_items_add_6 = 133,
    bonus_items_add_7 = 134,
    bonus_items_add_8 = 135,
    bonus_items_add_9 = 136,
    bonus_items_add_10 = 137,
    bonus_items_add_11 = 138,
    bonus_items_add_12 = 139,

    #endregion

    #region may_2016
    dolphin_click = 140,
    #endregion

    #region june_2016
    cricket = 141,
    flower = 142,
    frog = 143,
    owl = 144,
    prize = 145,
    wheel_fort = 146,
    wizard = 147,

    bear_02 = 148,

    tree = 149,
    flower_01 = 150,
    flower_02 = 151,
    suh = 152,
    #endregion

    #region july_2016
    armor_click = 153,
    fontan_click = 154,
    pegasus_click = 155,
    stone_click = 156,
    barrel_click = 157,
    toolbox_click = 158,
    bottle_click = 159,
    cannonball_click = 160,
    parrot_click = 161,
    rubber_destroyed = 162,
    #endregion

    #region september_2016
    auto_click = 163,
    bus_Click = 164,
    driver_click = 165,
    fonar_click = 166,
    moto_click = 167,
    svetofor_click = 168,
    balloon_click = 169,
    clown_click = 170,
    gorn_click = 171,
    kegle_click = 172,
    parrot_circus_click = 173,
    timer_bomb_tick = 174,
    timer_bomb_explode = 175,
    UI_box_open = 176,
    UI_box_close = 177,
    #endregion
    /// <summary>
    /// MAX is one above the highest clip, UI_box_close at 177; a new clip numbered 178 would
    /// share MAX's value.
    /// </summary>
    MAX = 178,
    /// <summary>
    /// none sits at int.MaxValue, far above MAX, so a test such as value &lt; MAX treats none as
    /// out of range, and a counter stepping from 0 up to MAX never reaches it.
    /// </summary>
    none = int.MaxValue,
}
