/*
 * Data types a tag value may hold, stored in a byte and numbered 0 through 9.
 */
using System;

namespace InstructionApp.Model
{
    public enum EnumTagType:byte
    { 
        Boolean= 0,
        Byte = 1,
        Int16 = 2,
        Int32 = 3,        
        UInt16 = 4,        
        UInt32 = 5,        
        Double =6,
        Single = 7,//对应C#中float        
        String = 8,
       BooleanArray = 9,
    }
}
