/*
 * Names the game's phases, from start through selection, pause and game over.
 */
namespace Dragon.Utillities
{
    public enum GameState
    {
        NONE = 0,
        START = 1,
        SELECTED = 2,
        PROCESSING = 3,
        PAUSE = 4,
        WAITBEFOREGAMEOVER = 5,
        GAMEOVER = 6,
        NEWGAME = 7,
    }
}
