/// <summary>
/// Sorts a[left..right] in place, both bounds included.
/// </summary>
public static class QuickSort
{
    /// <summary>
    /// Hoare-style partition around the middle value, then recursion into both halves; an empty or
    /// one-element range (left &gt;= right) returns at once.
    /// </summary>
    public static void Sort(int[] a, int left, int right)
    {
        if (left >= right)
        {
            return;
        }

        // The index average rounds down, so for left = 2 and right = 5 the pivot is a[3].
        int pivot = a[(left + right) / 2];
        int i = left;
        int j = right;
        while (i <= j)
        {
            while (a[i] < pivot) i++;
            while (a[j] > pivot) j--;
            if (i <= j)
            {
                int temp = a[i];
                a[i] = a[j];
                a[j] = temp;
                i++;
                j--;
            }
        }

        // After the loop j < i, every value in left..j is at most the pivot and every value in
        // i..right is at least it.
        Sort(a, left, j);
        Sort(a, i, right);
    }
}
