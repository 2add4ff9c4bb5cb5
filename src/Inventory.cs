using System.Collections.Generic;

// Une pièce d'équipement : son type, sa rareté et son id nomment son prefab.
public class Equipment
{
	public int type, rarity, id;
	public Equipment(int type, int rarity, int id) { this.type = type; this.rarity = rarity; this.id = id; }
}

public static class InventoryROGUE
{
	public static List<Equipment> equip = new List<Equipment> { new Equipment(1, 0, 1), new Equipment(2, 1, 3) };
}

public static class InventoryCAMPAIGN
{
	public static List<Equipment> equip = new List<Equipment> { new Equipment(1, 0, 1), new Equipment(3, 2, 2) };
}
