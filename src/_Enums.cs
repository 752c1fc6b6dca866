/*
 * Names alert kinds, reward kinds and shop categories as enum values.
 */
namespace _Enums
{
    public enum AlertType
    {
        ABORT_LEVEL,
        ABORT_QUIT_GAME,
        SNAIL_POWER,
        SKIP,
        ADD_SKIPS,
        SHIELD,
        // Names the play panel sends for the alerts above.
        ABORT_GAME_FOR_HOME = ABORT_QUIT_GAME,
        ABORT_GAME_FOR_MAP = ABORT_LEVEL,
        SNAIL = SNAIL_POWER,
        /// <summary>
        /// SNAIL_DISABLED has the same value as ADD_SKIPS, so a switch or comparison cannot tell
        /// them apart.
        /// </summary>
        SNAIL_DISABLED = ADD_SKIPS,
        SHIELD_ENABLED = SHIELD
    }

    public enum RewardCategory
    {
        COINS,
        SNAIL,
        SHIELD,
        SKIP
    }

    public enum ShopCategorySelected
    {
        SHOPOVERALL,
        COINS,
        SNAILS,
        SHIELDS,
        SKIPS
    }
}
