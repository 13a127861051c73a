/*
 * Describes one custom property of an entity type: how its value is typed, validated and shown,
 * plus up to three string arguments. No constructor is declared, so every string starts null,
 * every flag false and ValueType at Text (0).
 */
using System;
using System.Collections.Generic;

namespace JalveTix.Library.Class
{
    public class ProcessCustomProperty : ObjectBase
    {
        public enum PropertyValueType : byte
        {
            Text = 0,
            Flag = 1,
            List = 2,
            Date = 3
        }

        #region Propriedades
        public int EntityTypeId { get; set; }
        public PropertyValueType ValueType { get; set; }
        public string ValueList { get; set; }
        public string FunctionName { get; set; }
        public string PropertyValue { get; set; }
        public string ValidationExpression { get; set; }
        public string ValidationDescription { get; set; }
        public bool Hidden { get; set; }
        public bool ReadOnly { get; set; }
        public string Argument1 { get; set; }
        public string Argument2 { get; set; }
        public string Argument3 { get; set; }
        public string PropertyKey { get; set; }
        public bool Mandatory { get; set; }
        #endregion
    }
}
