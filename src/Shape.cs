/*
 * Grid piece data: type, row, column, level, bonus and gift, plus fields recording which bonus it
 * spawned and what destroyed it. IsSameType compares type strings, treating a null argument as no
 * match. SwapColumnRow exchanges two pieces' grid coordinates but leaves their transforms
 * untouched.
 */
using UnityEngine;
using System;
using Dragon.Utillities;

public class Shape : MonoBehaviour
{
    public int giftId;
    public int Row;
    public int Column;
    public int Level;

    public string Type;
    public BonusType Bonus;
    public GameObject GoBonusCreated;
    public BonusType BonusCreated;

    public GameObject DestroyBy;
    public int TotalScore;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Assign(string type, int row, int column)
    {
        Type = type;
        Row = row;
        Column = column;
    }

    public bool IsSameType(string type)
    {
        if (type != null && Type.Equals(type))
            return true;
        return false;
    }

    //Swap 2 columnRow   
    public static void SwapColumnRow(Shape item1, Shape item2)
    {
        int tempRow = item1.Row;
        item1.Row = item2.Row;
        item2.Row = tempRow;

        int tempColumn = item1.Column;
        item1.Column = item2.Column;
        item2.Column = tempColumn;
    }
}
