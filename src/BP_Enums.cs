/*
 * Declares the enums shared across the game: background actions, result ranks, top-level game and
 * play states, mini-game phases and categories, and window kinds.
 */
namespace BPXNA
{
    public enum AsyncActions
    {
        NONE,
        STORAGE,
        SAVE,
        QUIT,
    }

    public enum RankTypes
    {
        FAIL,
        BRONZE,
        SILVER,
        GOLD,
        PLATINUM,
    }

    public enum GameStates
    {
        NONE,
        SPLASH,
        MAINMENU,
        PRACTISE,
        PRACTISE_LOADING,
        PRACTISE_RETURNING,
        PLAYING,
        TESTSTATUS,
        TESTSTATUS_LOADING,
        TESTRESULTS,
        TESTRESULTS_LOADING,
        HISTORY,
        HISTORY_LOADING,
        MARATHON,
        BRAINRACE,
        BRAINRACE_RESULTS,
        BRAINRACE_RESULTS_LOADING,
    }

    public enum BPMiniGameStates
    {
        INTRO,
        PLAYING,
        FINISHED,
    }

    /// <summary>
    /// Mini-games set this through MiniGameType in their constructors; Jewel Flip uses AMBIENT and
    /// Marble Drop uses LIVELY.
    /// </summary>
    public enum BPMiniGameTypes
    {
        PUZZLE,
        AMBIENT,
        LIVELY,
        ACTION,
    }

    public enum PlayStates
    {
        NONE,
        TEST,
        PRACTISE,
        RESULTS,
        MARATHON,
        BRAINRACE,
    }

    public enum WindowTypes
    {
        MINIGAME,
        MENU,
    }
}
