// Stand-in for the anti-cheat library's ObscuredInt: the value is kept XOR-ed with a key, and the
// key can be changed at any time. Keys come from System.Random, never from UnityEngine.Random.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        static readonly Random keys = new Random();
        int cryptoKey;
        int hiddenValue;

        ObscuredInt(int value)
        {
            cryptoKey = keys.Next();
            hiddenValue = value ^ cryptoKey;
        }

        public int GetDecrypted()
        {
            return hiddenValue ^ cryptoKey;
        }

        public void RandomizeCryptoKey()
        {
            int value = GetDecrypted();
            cryptoKey = keys.Next();
            hiddenValue = value ^ cryptoKey;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.GetDecrypted();
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return new ObscuredInt(value.GetDecrypted() + 1);
        }

        public static ObscuredInt operator --(ObscuredInt value)
        {
            return new ObscuredInt(value.GetDecrypted() - 1);
        }

        public override string ToString()
        {
            return GetDecrypted().ToString();
        }
    }
}
