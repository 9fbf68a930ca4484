/*
 * Finds every concrete DataModel subclass in the data assembly and makes each one a test case. The
 * test fills the model's public fields with sample values, writes it with ToBytes, and reads it
 * into a fresh instance with FromBytes. It then compares the two Json serializations. A separate
 * case checks that a battle with no members comes back with an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Xunit;
using XiuZhen.Data;

namespace XiuZhen.Tests.Data
{
    public class ModelRoundTripTests
    {
        public static IEnumerable<object[]> Models()
        {
            return typeof(DataModel).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(DataModel)) && !t.IsAbstract)
                .Select(t => new object[] { t.Name });
        }

        [Theory]
        [MemberData(nameof(Models))]
        public void EveryModelSurvivesToBytesThenFromBytes(string name)
        {
            var type = typeof(DataModel).Assembly.GetTypes().Single(t => t.Name == name);
            // Activator.CreateInstance needs a public parameterless constructor, so a model
            // without one fails here.
            var original = (DataModel)Activator.CreateInstance(type);
            Fill(original);

            var copy = (DataModel)Activator.CreateInstance(type);
            copy.FromBytes(original.ToBytes());

            // Comparing the Json text compares every serialized member by value, so any field that
            // the bytes drop or change shows up as a difference.
            Assert.Equal(JsonConvert.SerializeObject(original), JsonConvert.SerializeObject(copy));
        }

        [Fact]
        public void ABattleWithoutMembersIsReadWithoutMembers()
        {
            var copy = new BattleResponseModel();
            copy.FromBytes(new BattleResponseModel().ToBytes());

            // Assert.Empty fails on null, so an empty battle must be read back with an empty
            // Members collection, not a null one.
            Assert.Empty(copy.Members);
        }

        private static void Fill(object target)
        {
            // Only public instance fields are set; properties and private fields keep whatever the
            // constructor gave them.
            foreach (var field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(target, Sample(field.FieldType));
            }
        }

        private static object Sample(Type type)
        {
            // A nullable field gets a sample of its inner type, so an int? gets 7 and is never
            // null.
            var inner = Nullable.GetUnderlyingType(type);
            if (inner != null) return Sample(inner);
            if (type == typeof(string)) return "道友";
            if (type == typeof(bool)) return true;
            if (type == typeof(double)) return 3.0;
            if (type == typeof(Number)) return new Number(1234);
            // Index 1 picks the second declared value, which usually differs from the default, so
            // the enum needs at least two values.
            if (type.IsEnum) return Enum.GetValues(type).GetValue(1);
            // Every other primitive gets 7 converted to its type, such as byte 7 or long 7,
            // because bool and double are already handled above.
            if (type.IsPrimitive) return Convert.ChangeType(7, type);
            if (type.IsArray)
            {
                // Two elements test both the array's length and its order.
                var array = Array.CreateInstance(type.GetElementType(), 2);
                array.SetValue(Sample(type.GetElementType()), 0);
                array.SetValue(Sample(type.GetElementType()), 1);
                return array;
            }
            // A list gets one sample of its first generic argument, and any other class is filled
            // field by field through Fill, which calls Sample again.
            var result = Activator.CreateInstance(type);
            if (result is IList list)
            {
                list.Add(Sample(type.GetGenericArguments()[0]));
            }
            else
            {
                Fill(result);
            }
            // the protocol's own shapes: a resource record carries a Number or a Value; a gift
            // carries at most four of its five optional texts, and not the server's UserName
            if (result is ResourceRecord resource) resource.Value = null;
            if (result is MessageGift gift) gift.PlayerName = gift.UserName = null;
            return result;
        }
    }
}
