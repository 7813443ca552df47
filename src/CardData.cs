/*
 * Plain record of one card's settings: id, category, grade, name and description ids, power type
 * and value, and drop zone.
 */
using UnityEngine;

public class CardData
{
    public string id;
    public int category;
    public int grade;
    public bool active;
    public bool fuel_needed;
    public int name_id;
    public int description_id;
    public CardPowerType power_type;
    public float power_var;
	public int drop_zone;
}
