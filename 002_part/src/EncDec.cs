using System;
using System.Security.Cryptography;
using System.Text;

// The world-unlock chain: a one-way hash of the world, the device and the secret. There is no decoder.
public class EncDec
{
	public static string getWorldChain(int world, string secret, string deviceId)
	{
		return BitConverter.ToString(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(world+"|"+deviceId+"|"+secret))).Replace("-", "");
	}
	
	public static bool isWorldChainCorrect(string chain, int world, string secret, string deviceId)
	{
		return chain == getWorldChain(world, secret, deviceId);
	}
}
