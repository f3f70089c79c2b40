using System;
using System.Collections.Generic;

// One group of a trailer's cargo spawners
[Serializable]
public class ItemSpawnerGroups
{
	public List<RandomItemSpawner> ItemSpawners = new List<RandomItemSpawner>();
}
