using System;
using System.Security.Cryptography;
using System.Text;
using Licensing;

/// <summary>
/// The licence check, made on Android only. StartCheck asks the Play licensing service with a fresh
/// nonce; the answer may come on another thread, so OnGUI hands it to the game on the frame after:
/// SetLevel(true) only for a licensed answer whose signed data carries the nonce and verifies
/// against the public key, SetLevel(false) for anything else.
/// </summary>
public class rmAndroidCheckLvl
{
	// Base64 public key of the game's Play listing. None ships, so no answer verifies.
	private	const	string	PUBLIC_KEY	= "";

	private	rmIxlaTecGame		m_game;
	private	LicensingService	m_service;
	private	Random				m_rnd		= new Random();
	private	long				m_nonce;
	private	volatile bool		m_answered;
	private	int					m_code;
	private	string				m_signedData;
	private	string				m_signature;

	public rmAndroidCheckLvl( rmIxlaTecGame game )
	{
		m_game = game;
	}

	public void Init()
	{
		m_service = new LicensingService();
	}

	public void StartCheck()
	{
		m_nonce = m_rnd.Next();
		m_service.CheckLicense( m_nonce, OnAnswer );
	}

	private void OnAnswer( int code, string signedData, string signature )
	{
		m_code = code;
		m_signedData = signedData;
		m_signature = signature;
		m_answered = true;
	}

	public void OnGUI()
	{
		if( m_answered )
		{
			m_answered = false;
			m_game.SetLevel( LicenseResponse.LICENSED == m_code && Verify() );
		}
	}

	// Signed data reads "code|nonce|package|version|user|time" and is signed with SHA1 RSA.
	private bool Verify()
	{
		if( 0 == PUBLIC_KEY.Length )
		{
			return false;
		}

		string[] f = m_signedData.Split( '|' );
		if( f[0] != m_code.ToString() || f[1] != m_nonce.ToString() )
		{
			return false;
		}

		byte[] modulus = null;
		byte[] exponent = null;
		RSA.SimpleParseASN1( PUBLIC_KEY, ref modulus, ref exponent );
		using( RSACryptoServiceProvider rsa = new RSACryptoServiceProvider() )
		{
			RSAParameters p = new RSAParameters();
			p.Modulus = modulus;
			p.Exponent = exponent;
			rsa.ImportParameters( p );
			return rsa.VerifyData( Encoding.UTF8.GetBytes( m_signedData ), Convert.FromBase64String( m_signature ), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1 );
		}
	}
}
