// Stand-in for the serializer's field tag: marks a profile member with its field number.
using System;

namespace Thrift.Protocol
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class TDataMemberAttribute : Attribute
    {
        public TDataMemberAttribute(int id)
        {
        }
    }
}
