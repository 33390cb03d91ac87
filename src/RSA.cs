 using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Reflection;

internal class RSA
{
    /// <summary>
    /// publicKey is Base64 DER with a BIT STRING as child 1. Mono.Security.ASN1 is loaded by
    /// reflection, and Type.GetType returns null when it isn't available.
    /// </summary>
    public static void SimpleParseASN1(string publicKey, ref byte[] modulus, ref byte[] exponent)
    {
        //PEM and Base64 decode
        byte[] fileData = Convert.FromBase64String(publicKey);

        //Get type via reflection
        Type type = Type.GetType("Mono.Security.ASN1");

        //constructors
        ConstructorInfo constructor1 = type.GetConstructor(new Type[] { typeof(byte[]) });

        //properties
        PropertyInfo value = type.GetProperty("Value");
        PropertyInfo item = type.GetProperty("Item");

        object asnItem = constructor1.Invoke(new object[] { fileData });
        // Index 1 is the key BIT STRING; index 0 is the algorithm identifier.
        object sequence = item.GetValue(asnItem, new object[] { 1 });

        //Byte array of bit string (Modulus)
        byte[] bitStringData = (byte[])value.GetValue(sequence, null);

        //Byte array of sequence
        //This is the only way to correctly parse the input byte[] array into modulus and exponent byte[] array
        byte[] sequenceData = new byte[bitStringData.Length - 1];
        // The first byte of the BIT STRING content is the unused-bits count, not part of the key
        // sequence.
        Array.Copy(bitStringData, 1, sequenceData, 0, bitStringData.Length - 1);

        asnItem = constructor1.Invoke(new object[] { sequenceData });

        // The inner sequence holds the modulus first, then the exponent.
        object intItem1 = item.GetValue(asnItem, new object[] { 0 });
        object intItem2 = item.GetValue(asnItem, new object[] { 1 });

        modulus = (byte[])value.GetValue(intItem1, null);
        exponent = (byte[])value.GetValue(intItem2, null);
    }
}
