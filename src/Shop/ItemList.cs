/*
 * Static table of items with their ids, names and coin prices. GetInfoForItemWithID looks an entry
 * up by id and throws when the id is not present.
 */
using System;

using System.Collections.Generic;


namespace Shop
{

	public static class ItemList
	{
	
	    static List<ItemInfo> _items = new List<ItemInfo> () {
			new ItemInfo (0, "wBeer", 500),
			new ItemInfo (1, "Beer", 500),
			new ItemInfo (2, "Fear", 100),
			new ItemInfo (3, "Speed", 500),
			new ItemInfo (4, "Sily", 220),
			new ItemInfo (5, "Man", 200),
			new ItemInfo (6, "Arch", 520),
			new ItemInfo (7, "Fish", 500),
			new ItemInfo (8, "Sly", 2500),
            new ItemInfo(9, "Tiny girl", 500),
            new ItemInfo(10, "Lift man", 500)
		};

		public static ItemInfo GetInfoForItemWithID (int itemID)
		{
			// The search compares ItemId rather than list position. For example, id 8 gives "Sly"
			// at 2500 coins, and id 11 throws.
			ItemInfo found = _items.Find (i => i.ItemId == itemID);
			if (found == null) {
				throw new Exception (string.Format ("Can't find info for item with id {0}", itemID));
			}
			return found;
		}

		public class ItemInfo
		{
			public ItemInfo (int itemId, string name, int coinsPrice)
            {
				ItemId = itemId;
				Name = name;
				CoinsPrice = coinsPrice;
			}

			public string Name { get; private set; }

			public int CoinsPrice { get; private set; }

			public int ItemId { get; private set; }


		}
	}
}
