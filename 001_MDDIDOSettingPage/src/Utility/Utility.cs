/*
 * Adds in-place sorting extension methods for collections that must keep their identity, such as
 * ones bound to UI lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MDDIDOSettingPage.Utility
{
    static public class Utility
    {
        static public void Sort<TSource, TKey>(this System.Collections.ObjectModel.Collection<TSource> source, Func<TSource, TKey> keySelector)
        {
            // The sorted copy is made before Clear, since OrderBy is lazy and would otherwise read
            // a collection that has already been emptied.
            List<TSource> sorted = source.OrderBy(keySelector).ToList();
            source.Clear();
            foreach (TSource item in sorted)
            {
                source.Add(item);
            }
        }

        /// <summary>
        /// ObservableCollection集合排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="collection"></param>
        static public void Sort<T>(this System.Collections.ObjectModel.ObservableCollection<T> collection)
        {
            List<T> sortedList = collection.OrderBy(x => x).ToList();
            for (int i = 0; i < sortedList.Count(); i++)
            {
                // Moving items into position keeps the same objects and raises move notifications
                // instead of a reset; OrderBy uses T's default comparer. The search starts at i, so an
                // equal item already placed before i stays where it is.
                collection.Move(i + collection.Skip(i).ToList().IndexOf(sortedList[i]), i);
            }
        }
    }
}
