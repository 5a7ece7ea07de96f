using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Prime31;
using Dragon.Models;
using Dragon.Utillities;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the player joins it: the player's scenes, the engine's frames, Input and the
/// buttons' methods. Frames run without waiting for the clock.
/// </summary>
public static class TestGame
{
    public static readonly StringWriter Log = new StringWriter();

    /// <summary>
    /// A fresh engine, settings file, store and models, then the scene.
    /// </summary>
    public static void Start(string scene)
    {
        Engine.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        Console.SetOut(Log);
        Log.GetStringBuilder().Clear();
        Scenes.Register();
        GoogleIAB.ownedPurchases.Clear();
        if (UserModel.getInstanse().payment != null)
        {
            UserModel.getInstanse().payment.RemoveIapEventListener();
            UserModel.getInstanse().payment = null;
        }
        GGMobileAds.getInstanse().countPause = -1;
        GGMobileAds.getInstanse().flagShow = false;
        UnityEngine.Random.InitState(7);
        Engine.Load(scene);
    }

    /// <summary>
    /// From the menu through Play and the loading screen to a board ready for a move.
    /// </summary>
    public static GameController NewGame()
    {
        Start("MenuScene");
        Press("PlayOnClick");
        Seconds(4);
        Until(() => Controller.stateCurr == GameState.NONE);
        return Controller;
    }

    public static GameController Controller
    {
        get { return GameObject.Find("Game").GetComponent<GameController>(); }
    }

    public static void Seconds(double seconds)
    {
        for (int i = 0; i < seconds / Engine.step; i++)
        {
            Engine.Frame();
        }
    }

    public static void Until(Func<bool> done, double maxSeconds = 30)
    {
        for (int i = 0; !done(); i++)
        {
            if (i > maxSeconds / Engine.step)
            {
                throw new TimeoutException();
            }
            Engine.Frame();
        }
    }

    public static void Press(string method)
    {
        bool found = false;
        Engine.Frame(() => found = Program.Press(method));
        if (!found)
        {
            throw new InvalidOperationException("no active script has " + method);
        }
    }

    /// <summary>
    /// Press on one cell, move onto the other, release, then wait for the board to settle.
    /// </summary>
    public static void Drag(int row1, int column1, int row2, int column2)
    {
        Engine.Frame(() => { Input.mousePosition = OnScreen(row1, column1); Input.mouseHeld = true; });
        Engine.Frame(() => Input.mousePosition = OnScreen(row2, column2));
        Engine.Frame(() => Input.mouseHeld = false);
        Until(() => Controller.stateCurr != GameState.PROCESSING);
    }

    public static Vector3 OnScreen(int row, int column)
    {
        return Camera.main.WorldToScreenPoint(Util.MaterialPos(Scenes.BottomLeft, row, column));
    }

    /// <summary>
    /// The active piece on the cell.
    /// </summary>
    public static Shape At(int row, int column)
    {
        return Engine.objects.Where(go => go.activeInHierarchy && (go.IsJewel() || go.IsStone()))
            .Select(go => go.GetComponent<Shape>()).SingleOrDefault(s => s.Row == row && s.Column == column);
    }

    /// <summary>
    /// Gives every jewel a type from 1 to 5 such that no line of three matches and no move is
    /// near the bottom rows, then the given cells their own types ("3", "3_row", "dragon").
    /// </summary>
    public static void Board(params (int row, int column, string jewel)[] cells)
    {
        for (int row = Constants.TotalRowWithStone; row < Constants.ROWS; row++)
        {
            for (int column = 0; column < Constants.COLUMNS; column++)
            {
                Jewel(row, column, (1 + (column + 2 * row) % 5).ToString());
            }
        }
        foreach (var cell in cells)
        {
            Jewel(cell.row, cell.column, cell.jewel);
        }
    }

    public static void Jewel(int row, int column, string jewel)
    {
        string[] parts = jewel.Split('_');
        string type = parts[0] == "dragon" ? Constants.TYPE_JEWLS[0] : Constants.TYPE_JEWLS[int.Parse(parts[0])];
        BonusType bonus = parts[0] == "dragon" ? BonusType.Dragon : Constants.SUFFIX.FirstOrDefault(kv => parts.Length > 1 && kv.Value == "_" + parts[1]).Key;
        Shape shape = At(row, column);
        shape.GetComponent<JewelController>().ChangeJewel(type, bonus);
        shape.Type = type;
        shape.Bonus = bonus;
    }

    public static void Stone(int row, int column, int level, int giftId = 0)
    {
        Shape shape = At(row, column);
        shape.Level = level;
        shape.giftId = giftId;
        shape.GetComponent<StoneController>().ChangeStone(Constants.TYPE_STONES, level, giftId);
    }

    public static string Sprite(int row, int column)
    {
        return At(row, column).GetComponent<SpriteRenderer>().sprite.name;
    }

    public static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text;
    }
}
