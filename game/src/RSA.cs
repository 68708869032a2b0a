/*
 * Pulls the RSA modulus and public exponent out of a Base64 DER public key by driving the
 * Mono.Security ASN.1 parser through reflection. The outer structure's second element is a bit
 * string. Its payload, minus its leading byte, is parsed again, and the first two children of that
 * inner structure become the modulus and the exponent.
 */
using UnityEngine;
using System;
using System.Reflection;

class RSA
{
	public static void SimpleParseASN1(string publicKey, ref byte[] modulus, ref byte[] exponent)
	{
		byte[] publicKeyBytes = Convert.FromBase64String(publicKey);

		Type asn1Type = Type.GetType("Mono.Security.ASN1");

		ConstructorInfo asn1Constructor = asn1Type.GetConstructor(new Type[] {typeof(byte[])});
		
		PropertyInfo valueProperty = asn1Type.GetProperty("Value");
		PropertyInfo itemProperty = asn1Type.GetProperty("Item");
		object organization = asn1Constructor.Invoke(new object[] {publicKeyBytes});
		
		object bitString = itemProperty.GetValue(organization, new object[] {1});
		
		byte[] bitArray = (byte[])valueProperty.GetValue(bitString, null);
		
		// Drops the bit string's first byte, which DER uses for the unused-bit count, so the rest
		// parses as the key sequence.
		byte[] correctedBitArray = new byte[bitArray.Length - 1];
		Array.Copy(bitArray, 1, correctedBitArray, 0, bitArray.Length - 1);
		
		organization = asn1Constructor.Invoke(new object[] {correctedBitArray});
		
		object sequence1 = itemProperty.GetValue(organization, new object[] {0});
		
		object sequence2 = itemProperty.GetValue(organization, new object[] {1});
		
		modulus = (byte[])valueProperty.GetValue(sequence1, null);
		
		exponent = (byte[])valueProperty.GetValue(sequence2, null);
	}
}
