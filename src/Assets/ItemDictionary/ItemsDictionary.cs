/*
 * Builds a fixed two-level lookup table of items at construction. The outer keys 1, 2 and 4 select
 * a category. The inner keys are single-bit values 1, 2, 4 and 8, each mapped to an Item whose
 * ID_globalTab is that bit's position. getItem walks both levels and returns null when either key
 * is absent.
 */
using System.Collections.Generic;

namespace Assets.ItemDictionary
{
        class Item
        {
        public string name { get; set; }
        public int    ID_globalTab { get; set; }

        }
       
        class ItemType_Dict
        {
            public Dictionary<int, Item> Items { get; set; }
        }

        class Items_GlobalDictionary
        {
            Dictionary<int, ItemType_Dict> GlobalDict;

            public Items_GlobalDictionary()
            {
                Dictionary<int, ItemType_Dict> Glob = new Dictionary<int, ItemType_Dict>();

                Glob.Add(1, new ItemType_Dict
                {
                    Items = new Dictionary<int, Item>
                    {
                        {0b1, new Item {name="Gun", ID_globalTab = 0} },
                        {0b10, new Item {name="ShotGun", ID_globalTab = 1} },
                        {0b100, new Item {name="lanceGrenade", ID_globalTab = 2} },
                        {0b1000, new Item {name="laserGun", ID_globalTab = 3} },

                    }                   
                });

               Glob.Add(2, new ItemType_Dict
                {
                    Items = new Dictionary<int, Item>
                    {
                        {0b1, new Item {name="Electricity", ID_globalTab = 0} },
                        {0b10, new Item {name="Fire", ID_globalTab = 1} },
                        {0b100, new Item {name="Glace", ID_globalTab = 2} },
                        {0b1000, new Item {name="Explosive", ID_globalTab = 3} },
                    }
                });


                // This category is empty, so getItem(4, n) returns null for every n.
                Glob.Add(4, new ItemType_Dict
                {
                    Items = new Dictionary<int, Item>
                    {
               
                    }
                });

                GlobalDict = Glob;
            }

            /// <summary>
            /// For example, getItem(2, 0b100) yields the Item named "Glace" with ID_globalTab 2,
            /// while getItem(1, 3) and getItem(3, 1) both return null.
            /// </summary>
            public Item getItem(int Type_Item, int Indice_Item)
            {
                if (GlobalDict.ContainsKey(Type_Item))
                {
                    ItemType_Dict category;
                    GlobalDict.TryGetValue(Type_Item, out category);
                    // Items is set for every category in the constructor, so category is non-null
                    // here.
                    if (category.Items.ContainsKey(Indice_Item))
                    {
                        Item item;
                        category.Items.TryGetValue(Indice_Item, out item);
                        return item;

                    }
                }

                return null;
            }

        }

}
