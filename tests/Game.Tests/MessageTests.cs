/*
 * Checks that the generated message classes survive a trip through their own byte form: negative
 * signed fields, nested messages and repeated lists, floats, and the has-flags for optional
 * fields. The last test builds a body by hand with one unknown field of each wire type between two
 * known ones. A body that parses to the right Id and Power shows the reader skipped exactly the
 * right number of bytes. The same body is then read through a length prefix to show the reader
 * stops at the prefix's end.
 */
using System.Collections.Generic;
using System.IO;
using Msg;
using SilentOrbit.ProtocolBuffers;
using Xunit;

namespace Game.Tests
{
    public class MessageTests
    {
        [Fact]
        public void NegativeSignedFieldsRoundTrip()
        {
            // Result is the one signed field in this message, so -3 checks that a negative value
            // comes back intact and does not shift the string fields around it.
            Login login = new Login { Account = "a", Password = "p", Result = -3 };
            Login back = Login.Deserialize(Login.SerializeToBytes(login));
            Assert.Equal(-3, back.Result);
            Assert.Equal("a", back.Account);

            // A negative Gold sits before the unsigned Type and Slot, so wrong handling of the
            // sign would show up as a wrong value in the fields read after it.
            GoldChange gold = GoldChange.Deserialize(GoldChange.SerializeToBytes(new GoldChange { Gold = -25, Type = 2, Slot = 1 }));
            Assert.Equal(-25, gold.Gold);
            Assert.Equal(2u, gold.Type);
            Assert.Equal(1u, gold.Slot);
        }

        [Fact]
        public void EachFieldKindRoundTrips()
        {
            // The second coin's Id of 300 is above 127, so it needs a varint of more than one
            // byte. Its unset Type and positions test the defaults. The first coin's floats take
            // in a negative value and a fraction.
            Map map = new Map
            {
                MapId = 3,
                Flag = 1,
                Coins = new List<Msg.Coin>
                {
                    new Msg.Coin { Id = 7, Gold = 10, Type = 1, X = 1.5f, Y = -2f, Z = 0.25f },
                    new Msg.Coin { Id = 300, Gold = 50 }
                },
                Slots = new List<Slot> { new Slot { Id = 2, Power = 4 } }
            };
            // The Map travels nested inside EnterMap, so this checks length-delimited submessages
            // two levels deep as well as the lists inside them.
            EnterMap back = EnterMap.Deserialize(EnterMap.SerializeToBytes(new EnterMap { Id = 3, Map = map }));
            Assert.Equal(3u, back.Id);
            Assert.True(back.hasMap);
            Assert.Equal(1u, back.Map.Flag);
            Assert.True(back.Map.hasCoins);
            Assert.Equal(2, back.Map.Coins.Count);
            Assert.Equal(7u, back.Map.Coins[0].Id);
            Assert.Equal(-2f, back.Map.Coins[0].Y);
            Assert.Equal(0.25f, back.Map.Coins[0].Z);
            Assert.Equal(300u, back.Map.Coins[1].Id);
            Assert.Equal(4u, back.Map.Slots[0].Power);

            // Desc is assigned, even if empty, and so counts as present after the round trip. Icon
            // is never set, so hasIcon stays false. Presence follows assignment, not the value.
            CsvActivityData acts = new CsvActivityData { Activitys = new List<CsvActivity> { new CsvActivity { Id = 5, Name = "Spring", Desc = "" } } };
            CsvActivity act = CsvActivityData.Deserialize(CsvActivityData.SerializeToBytes(acts)).Activitys[0];
            Assert.Equal(5u, act.Id);
            Assert.Equal("Spring", act.Name);
            Assert.True(act.hasDesc);
            Assert.False(act.hasIcon);
        }

        [Fact]
        public void UnknownFieldsOfEachWireTypeAreSkipped()
        {
            // Each unknown payload holds "8, 99" (Id = 99), so a misaligned skip changes Id or
            // throws.
            byte[] body =
            {
                8, 5,                                   // Slot.Id = 5
                9 << 3 | 0, 0xAC, 0x02,                 // field 9 varint
                10 << 3 | 1, 8, 99, 8, 99, 8, 99, 8, 99, // field 10 fixed64
                11 << 3 | 2, 2, 8, 99,                  // field 11 length-delimited
                12 << 3 | 5, 8, 99, 8, 99,              // field 12 fixed32
                20 << 3 | 0, 1, 1,                      // field 20 (two-byte key) varint
                16, 7                                   // Slot.Power = 7
            };
            // Field 20's key is 160, which has its high bit set, so the key runs on into the next
            // byte: (160 & 127) + 1 × 128 = 160, which is field 20 with wire type 0, followed by
            // the value 1. Fixed64 skips 8 bytes, fixed32 skips 4, and the length-delimited field
            // skips the 2 its length names.
            Slot slot = Slot.Deserialize(body);
            Assert.Equal(5u, slot.Id);
            Assert.Equal(7u, slot.Power);

            // WriteBytes puts a length before the body. The byte 16 after it is Power's key with
            // no value, so reading past the prefix would take in a broken field.
            MemoryStream prefixed = new MemoryStream();
            ProtocolParser.WriteBytes(prefixed, body);
            prefixed.WriteByte(16);
            prefixed.Position = 0;
            Slot nested = Slot.DeserializeLengthDelimited(prefixed);
            Assert.Equal(5u, nested.Id);
            Assert.Equal(7u, nested.Power);
            // The body is 28 bytes, so a one-byte prefix plus the body ends at 29 = body.Length +
            // 1. The reader stopped where the prefix said and left the trailing 16 unread.
            Assert.Equal(body.Length + 1, prefixed.Position);
        }
    }
}
