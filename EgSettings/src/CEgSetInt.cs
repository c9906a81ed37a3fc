/*
 * Holds one integer setting that starts at zero and carries the integer type code. Assigning a
 * different value raises the inherited Changed flag; assigning the same value leaves the flag as
 * it is.
 */
using System;

using SysaRix;

namespace EgSettings
{
   [Serializable]
   public class CEgSetInt : CEgSetItem
   {
      // The integer settings value.
      private int m_nValue;

      public CEgSetInt()
      {
         m_nValue = 0;
         Type = C_SET_INT;
      }

      public int nValue
      {
         get
         {
            return m_nValue;
         }
         set
         {
            if (value != m_nValue)
            {
               m_nValue = value;
               Changed = true;
            }
         }
      }
   }
}
