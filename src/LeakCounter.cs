/*
 * Per-type tally: a total, counts per object name, and those counts sorted.
 */
using System.Collections.Generic;

public class LeakCounter
{
	public int allCounters;
    public List<KeyValuePair<string, int>> sortedObjectInstances;
    public Dictionary<string, int> objectInstances = new Dictionary<string, int>();
}
