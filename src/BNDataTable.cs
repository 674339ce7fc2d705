/*
 * Holds a serializable list of TRecord and looks records up by one field, whose name is stored in
 * primaryKeyName, reading it through reflection and comparing it through IComparable. GetRecords
 * uses a binary search, so it needs the list ordered ascending by that field, and then walks
 * outward from the hit to gather equal neighbours. GetRecord scans linearly and needs no order.
 * Both searches look up the field's FieldInfo on first use and cache it, and GetRecords reads that
 * cache right after its search.
 */
using System; 
using System.Reflection;
using System.Collections.Generic;
using UnityEngine; 

public class BNDataTable<TRecord> : ScriptableObject where TRecord : class
{
    /// <summary>
	/// Name of the field to consider as the primary key of records.
	/// </summary>
	[SerializeField]
    private string primaryKeyName;

    /// <summary>
    /// Cached FieldInfo associated with the primaryKeyName.
    /// </summary>
    FieldInfo primaryKeyInfo;

    /// <summary>
    /// The actual list of entries in the database.
    /// </summary>
    [SerializeField]
    public List<TRecord> records = new List<TRecord>();

    #region Sorted Search

    /// <summary>
    /// Returns the index of a record whose key equals value, or the bitwise complement of the
    /// insertion point when none does; e.g. keys 2,4,6 and value 5 end with lo = 2, so it returns
    /// ~2 = -3. With duplicate keys any one of the equal records may be returned.
    /// </summary>
    private int BinarySearch(int index, int length, System.Object value)
    {
        if (records == null)
        {
            throw new System.ArgumentNullException("array");
        }

        if (index < 0)
        {
            throw new System.ArgumentOutOfRangeException("index", "index is less than the lower bound of array.");
        }

        if (length < 0)
        {
            throw new System.ArgumentOutOfRangeException("length", "Value has to be >= 0.");
        }

        // re-ordered to avoid possible integer overflow 
        if (index > records.Count - length)
        {
            throw new System.ArgumentException("index and length do not specify a valid range in array.");
        }

        if (primaryKeyInfo == null)
        {
            // Type.GetField(string) finds only public fields, so the key must be a public field of
            // TRecord; the result is cached for later calls, including the loops in GetRecords.
            primaryKeyInfo = typeof(TRecord).GetField(primaryKeyName);
        }

        int lo = index;
        int hi = index + length - 1;
        int cmp = 0;
        try
        {
            while (lo <= hi)
            {
                int i = lo + (hi - lo) / 2;
                // The record's key is the receiver of CompareTo, so a positive result means the
                // key is above value and the search moves to the lower half.
                cmp = ((IComparable)primaryKeyInfo.GetValue(records[i])).CompareTo(value);
                if (cmp == 0) return i;
                if (cmp > 0)
                    hi = i - 1;
                else
                    lo = i + 1;
            }
        }
        catch (System.Exception e)
        {
            // Any failure in the loop, such as a key that is not IComparable or rejects the type
            // of value, surfaces as InvalidOperationException wrapping the cause.
            throw new System.InvalidOperationException("Comparing threw an exception.", e);
        }
        return ~lo;
    }


    private int NormalSearch(int index, int length, System.Object value)
    {
        if (records == null)
        {
            throw new System.ArgumentNullException("array");
        }

        if (index < 0)
        {
            throw new System.ArgumentOutOfRangeException("index", "index is less than the lower bound of array.");
        }

        if (length < 0)
        {
            throw new System.ArgumentOutOfRangeException("length", "Value has to be >= 0.");
        }

        // re-ordered to avoid possible integer overflow 
        if (index > records.Count - length)
        {
            throw new System.ArgumentException("index and length do not specify a valid range in array.");
        }

        if (primaryKeyInfo == null)
        {
            primaryKeyInfo = typeof(TRecord).GetField(primaryKeyName);
        }

        int cmp = 0;
        // Checks each record in order and returns the first match, or -1 when none matches.
        for (int i = index; i < length; i++)
        {
            cmp = ((IComparable)primaryKeyInfo.GetValue(records[i])).CompareTo(value);
            if (cmp == 0) return i;
        }
        return -1;
    }
    #endregion

    #region Get record

    public List<TRecord> GetRecords(object value)
    {
        int index = BinarySearch(0, records.Count, value);
        // No match yields null rather than an empty list.
        if (index < 0) return null;
        List<TRecord> re = new List<TRecord>();
        // Walks backward from the hit while keys stay equal, so earlier duplicates are added
        // nearest-first before the hit itself; this relies on primaryKeyInfo having been cached by
        // the BinarySearch call above.
        for (int i = index - 1; i >= 0 && ((IComparable)primaryKeyInfo.GetValue(records[i])).CompareTo(value) == 0; i--)
        {
            re.Add(records[i]);
        }
        re.Add(records[index]);
        for (int i = index + 1; i < records.Count && ((IComparable)primaryKeyInfo.GetValue(records[i])).CompareTo(value) == 0; i++)
        {
            re.Add(records[i]);
        }
        return re;
    }
    public TRecord GetRecord(object value)
    {
        // Linear search, so this returns the first record with a matching key even if the list is
        // unsorted.
        int index = NormalSearch(0, records.Count, value);
        
        if (index < 0)
        {
            return null;
        }
        return records[index];
    }

    public TRecord FindRecord(object value)
    {
        return GetRecord(value);
    }

    public List<TRecord> FindRecords(object value)
    {
        return GetRecords(value);
    }
    #endregion
}
