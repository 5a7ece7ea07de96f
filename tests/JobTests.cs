using System.Linq;
using UnityEngine;
using Xunit;
using Dragon.Models;
using Dragon.Utillities;
using static TestGame;

/// <summary>
/// One test a job of JOBS.md, each run from the player's scenes as a user plays.
/// </summary>
public class JobTests
{
    [Fact]
    public void Swap()
    {
        NewGame();
        Board((4, 0, "2"), (5, 0, "2"), (6, 1, "2"), (4, 1, "5"), (4, 2, "5"), (8, 0, "5"));
        int score = UserModel.getInstanse().Score;

        Drag(7, 3, 7, 4);
        Assert.Equal("jewel_3", Sprite(7, 3));
        Assert.Equal(score, UserModel.getInstanse().Score);

        Drag(6, 1, 6, 0);
        Assert.True(UserModel.getInstanse().Score >= score + 60);
        Assert.Equal(UserModel.getInstanse().Score.ToString(), Text("Score"));
        Assert.Equal(Text("Score"), Text("BestScore"));
        for (int row = 0; row < Constants.ROWS; row++)
        {
            for (int column = 0; column < Constants.COLUMNS; column++)
            {
                Assert.NotNull(At(row, column));
            }
        }
    }
}
