/*
 * Holds a list of doubles as one setting and carries the list-of-double type code. The setter
 * compares the incoming list with the stored one through ListEqual. Only when the lengths differ
 * or any element differs does it copy the items into the list it owns and set Changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SysaRix;

namespace EgSettings
{
   [Serializable]
   public class CEgSetListDouble : CEgSetItem
   {
       private List<double> m_listDouble =  new List<double>();

      public CEgSetListDouble()
      {
         m_listDouble.Clear();
         Type = C_SET_LDBL;
      }

      public List<double> listDouble
      {
         get
         {
            // Returns the owned list itself, so items added or edited through this reference do
            // not set Changed.
            return m_listDouble;
         }
         set
         {
             if (!ListEqual(value))
             {
                 m_listDouble.Clear();
                 for (int i = 0; i < value.Count; i++)
                 {
                     m_listDouble.Add(value[i]);
                 }
                 Changed = true;
             }
         }
      }

      private bool ListEqual(List<double> listNew)
      {
          if (listNew.Count != m_listDouble.Count)
          {
              return false;
          }
          for (int i = 0; i < listNew.Count; i++)
          {
              // Elements are compared exactly with !=, and NaN is never equal to itself, so a new
              // list holding NaN always counts as changed.
              if (listNew[i] != m_listDouble[i])
              {
                  return false;
              }
          }

          return true;
      }
   }
}
