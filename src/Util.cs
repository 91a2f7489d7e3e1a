/*
 * Static helpers shared across the game: chip and time formatting, AES with hex encoding, MD5
 * hashing, avatar and VIP icon lookups, QR sprites, server-clock offset tracking and a VIP-expiry
 * polling loop. A Util component stores itself in m_Util on Awake, and DelayCallback and the
 * nested Timer run coroutines on that instance. checkServerTime must run before getUtcTime returns
 * server time, since the offset starts at zero. checkPlayerVipTime reschedules itself through
 * Timer until the VIP lapses.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using System.Security.Cryptography;
using LitJson;
using System.Text.RegularExpressions;
using com.garvenix.texas.ui.scene;
using ZXing;

public class Util : MonoBehaviour {

	/// <summary>
	/// Last Util instance to run Awake; DelayCallback schedules its coroutines on it and returns
	/// null while it is null.
	/// </summary>
	private static Util m_Util;

	void Awake(){
		m_Util = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	void update () {
	}

	/// <summary>
	/// Starts the delayed callback as a coroutine on the shared instance and returns the
	/// enumerator, which Timer keeps; returns null without running anything when no instance
	/// exists.
	/// </summary>
	private IEnumerator DelayCallback(Action callback, float time){
		if(m_Util == null)
			return null;

		IEnumerator ien = delayCallbackHandler (callback, time);
		m_Util.StartCoroutine(ien);
		return ien;
	}

	private IEnumerator delayCallbackHandler(Action action, float delaySeconds){
		yield return new WaitForSeconds(delaySeconds);  
		action (); 
	}

	/// <summary>
	/// Unlike DelayCallback this does not start itself: the caller must pass it to StartCoroutine,
	/// after which action runs once after delaySeconds of scaled time.
	/// </summary>
	public static IEnumerator DelayToDo(Action action, float delaySeconds){
		yield return new WaitForSeconds(delaySeconds);  
		action.Invoke(); 
	}

	public static string ToJson(object obj){
		return JsonMapper.ToJson(obj);
	}

	public static void PrintJson(object obj){
		Debug.Log(ToJson(obj));
	}

	/// <summary>
	/// 格式化筹码数字以三位一 万 亿单位显示
	/// </summary>
	/// <returns>The chips.</returns>
	/// <param name="chips">Chips.</param>
	public static string formatChips(long chips){
		return formatChips (chips, 2);
	}

	/// <summary>
	/// 从10万开始以万为单位显示
	/// </summary>
	/// <returns>The chips.</returns>
	/// <param name="chips">Chips.</param>
	public static string formatChips10w(long chips){
		// Amounts below 100000 stay plain digits, e.g. 99999 gives "99999" while 123456 gives
		// "12.34万".
		return formatChips (chips, 2, 100000);
	}
	/// <summary>
	/// 以100w为单位创建格式
	/// </summary>
	/// <returns>The chips100w.</returns>
	/// <param name="chips">Chips.</param>
	public static string formatChips100w(long chips){
		// Amounts below 1000000 stay plain digits.
		return formatChips (chips, 2, 1000000);
	}


	
	/// <summary>
	/// 自定义格式化筹码数字
	/// </summary>
	/// <returns>The chips.</returns>
	/// <param name="chips">Chips.</param>
	/// <param name="decimalLength">Decimal length.</param>
	/// <param name="formatStart">万为单位的开始值</param>
	public static string formatChips(long chips, int decimalLength, long formatStart = 10000){
		string unit = string.Empty;
		string ehead = null;
		string ewei = null;
		string result = string.Empty;
		int len = 1;
		// unitNum is 10 to the power decimalLength, e.g. 100 for two decimals, used with
		// Math.Floor to truncate rather than round.
		double unitNum = Math.Pow(10, decimalLength-1) * 10;

		// Formatting works on the magnitude and adds the minus sign back at the end.
		bool isMinus = chips < 0;
		if(isMinus){
			chips *= -1;
		}

		if( chips >= 100000000 ) {
			unit = "亿";
			ewei = (Math.Floor(chips*unitNum/100000000)/unitNum).ToString("f"+decimalLength);
			ewei = Convert.ToDouble(ewei).ToString();
			result = ewei + "亿";
		} else if(chips >= formatStart){
			unit = "万";
			ewei = (Math.Floor(chips*unitNum/10000)/unitNum).ToString("f"+decimalLength);
			ewei = Convert.ToDouble(ewei).ToString();
			result = ewei + "万";
		}else{
			result  = chips.ToString();
		}

		result = result.Replace(".00", string.Empty);
		if(isMinus){
			result = "-" + result;
		}
		return result;
	}
	
	/// <summary>
	/// Groups thousands with the current culture's separator, e.g. 1234567 as "1,234,567" in an
	/// English culture.
	/// </summary>
	public static string formatChipsWithComma(long chips){
		return string.Format("{0:0,0}", chips);
	}
	
	/// <summary>
	/// Enum.Parse matches a member name (case-sensitive) or a numeric string and throws
	/// ArgumentException otherwise; the same holds for the two converters below.
	/// </summary>
	public static SystemCodes convertToSystemCode(string code){
		SystemCodes stcode = (SystemCodes) Enum.Parse(typeof(SystemCodes), code);
		return stcode;
	}

	public static LoginCodes convertToLoginCode(string code){
		LoginCodes lcode = (LoginCodes) Enum.Parse(typeof(LoginCodes), code);
		return lcode;
	}

	public static GameCodes convertToGameCodes(string code){
		GameCodes gcode = (GameCodes) Enum.Parse(typeof(GameCodes), code);
		return gcode;
	}

	/// <summary>
	/// Takes milliseconds and returns HH:MM:SS: 3723000 gives 1 h, the remainder 123000 gives 2
	/// min, then 3 s, so "01:02:03". Hours do not wrap at 24.
	/// </summary>
	public static string formatTime(long time){
		long h = time / 3600000L;
		time = time % 3600000;
		long m = time / 60000L;
		time = time % 60000;
		long s = time / 1000L;

		string he = h.ToString("D2");
		string me = m.ToString("D2");
		string se = s.ToString("D2");
		return he + ":" + me + ":" + se;
	}

	/// <summary>
	/// Decrypts a hex string
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="password">Password.</param>
	/// <param name="iv">Iv.</param>
	public static string AESDecrypt(string text, string password = "AES_KEY_PLACEHDR", string iv = "AES_IV_PLACEHOLD")
	{    
		try
		{			
			RijndaelManaged rijndaelCipher = new RijndaelManaged();    
			rijndaelCipher.Mode = CipherMode.CBC;
			rijndaelCipher.Padding = PaddingMode.PKCS7;
			rijndaelCipher.KeySize = 128;
			rijndaelCipher.BlockSize = 128;			
			// Non-hex input makes this null, which then throws in TransformFinalBlock and lands in
			// the catch, returning null.
			byte[] encryptedData = DecodeHexToBytes (text);
			byte[] pwdBytes = System.Text.Encoding.UTF8.GetBytes (password);
			// The key is the password's UTF-8 bytes cut or zero-padded to exactly 16 bytes to
			// match the 128-bit key size; AESEncrypt builds the same key, so the two round-trip.
			byte[] keyBytes = new byte[16];
			int len = pwdBytes.Length;
			if (len > keyBytes.Length){
				len = keyBytes.Length;
			}
			System.Array.Copy (pwdBytes, keyBytes, len);			
			rijndaelCipher.Key = keyBytes;
			// The IV uses the UTF-8 bytes unchanged, so iv must encode to 16 bytes to match the
			// block size; otherwise the setter throws and the method returns null.
			byte[] ivBytes = Encoding.UTF8.GetBytes (iv);
			rijndaelCipher.IV = ivBytes;
			ICryptoTransform transform = rijndaelCipher.CreateDecryptor ();
			byte[] plainText = transform.TransformFinalBlock (encryptedData, 0, encryptedData.Length);
			return Encoding.UTF8.GetString (plainText);
		}
		catch(Exception ex)
		{
			Debug.LogError(ex.ToString());
			return null;
		}
	}
	/// <summary>
	/// Encrypts a string
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="password">Password.</param>
	/// <param name="iv">Iv.</param>
	public static string AESEncrypt(string text, string password = "AES_KEY_PLACEHDR", string iv = "AES_IV_PLACEHOLD")
	{    
		try
		{

			RijndaelManaged rijndaelCipher = new RijndaelManaged();    
			rijndaelCipher.Mode = CipherMode.CBC;
			rijndaelCipher.Padding = PaddingMode.PKCS7;
			rijndaelCipher.KeySize = 128;
			rijndaelCipher.BlockSize = 128;
			byte[] pwdBytes = System.Text.Encoding.UTF8.GetBytes(password);
			byte[] keyBytes = new byte[16];
			int len = pwdBytes.Length;
			if (len > keyBytes.Length){
				len = keyBytes.Length;
			}
			System.Array.Copy (pwdBytes, keyBytes, len);			
			rijndaelCipher.Key = keyBytes;		
			byte[] ivBytes = Encoding.UTF8.GetBytes (iv);
			rijndaelCipher.IV = ivBytes;
			ICryptoTransform transform = rijndaelCipher.CreateEncryptor ();
			byte[] plainText = Encoding.UTF8.GetBytes(text);
			byte[] encryptedBytes = transform.TransformFinalBlock(plainText, 0, plainText.Length) ;
			// Output is uppercase hex, two characters per byte, in the form AESDecrypt expects.
			return EncodeHex (encryptedBytes);
		}
		catch(Exception ex)
		{
			Debug.LogError(ex.ToString());
			return null;
		}
	} 

	
	/// <summary>
	/// 字符串转换成16进制表示 
	/// </summary>
	/// <returns>The hex.</returns>
	/// <param name="s">S.</param>
	public static string EncodeHex(string s)
	{
		Encoding utf8=Encoding.GetEncoding("utf-8");
		byte[] strbytes=utf8.GetBytes(s);
		string strHex=string.Empty;
		for (int i = 0; i < strbytes.Length; i++)
		{
			strHex += string.Format("{0:X2}",strbytes[i]);
		}
		// Each byte becomes two uppercase hex digits, so n UTF-8 bytes give 2n characters.
		return strHex.ToUpper();
	}

	public static string EncodeHex(string s, string split)
	{
		Encoding utf8=Encoding.GetEncoding("utf-8");
		byte[] strbytes=utf8.GetBytes(s);
		string strHex=string.Empty;
		for (int i = 0; i < strbytes.Length; i++)
		{
			strHex += string.Format("{0:X2}",strbytes[i]);
			// The separator goes only between bytes, e.g. bytes 0A and FF with "-" give "0A-FF".
			if(i < strbytes.Length-1)
				strHex += split;
		}
		return strHex.ToUpper();
	}

	
	public static string EncodeHex(byte[] bytes, string split)
	{
		Encoding utf8=Encoding.GetEncoding("utf-8");
		string strHex=string.Empty;
		for (int i = 0; i < bytes.Length; i++)
		{
			strHex += string.Format("{0:X2}",bytes[i]);
			if(i < bytes.Length-1)
				strHex += split;
		}
		return strHex.ToUpper();
	}
	
	public static string EncodeHex(byte[] bytes)
	{
		Encoding utf8=Encoding.GetEncoding("utf-8");
		string strHex=string.Empty;
		for (int i = 0; i < bytes.Length; i++)
		{
			strHex += string.Format("{0:X2}",bytes[i]);
		}
		return strHex.ToUpper();
	}
	
	/// <summary>
	/// 16进制表示字符串转换成字符串
	/// </summary>
	/// <returns>The hex.</returns>
	/// <param name="s">S.</param>
	public static string DecodeHex(string s)
	{
		// An odd-length input drops its last character, because only s.Length/2 pairs are read.
		Byte[] hexs = new Byte[s.Length / 2];
		try {
			for (int i = 0; i < s.Length / 2; i++)
			{
				String h = s.Substring(i * 2, 2);
				hexs[i] = Byte.Parse(h, System.Globalization.NumberStyles.HexNumber);
			}
		} catch (Exception ex) {
			// Any pair that is not hex is logged and yields null rather than a partial string.
			Debug.Log("Exception:" + ex.ToString());
			return null;
		}
		
		return Encoding.GetEncoding("utf-8").GetString(hexs);
	}

	public static string DecodeHex(string s, string split)
	{
		// Removes every separator before decoding, so "0A-FF" with "-" decodes like "0AFF".
		return DecodeHex (s.Replace (split, string.Empty));
	}


	public static byte[] DecodeHexToBytes(string s)
	{
		Byte[] hexs = new Byte[s.Length / 2];
		try {
			for (int i = 0; i < s.Length / 2; i++)
			{
				String h = s.Substring(i * 2, 2);
				hexs[i] = Byte.Parse(h, System.Globalization.NumberStyles.HexNumber);
			}
		} catch (Exception) {
			// Unlike DecodeHex, this returns null without logging.
			return null;
		}
		return hexs;
	}

	public static byte[] DecodeHexToBytes(string s, string split)
	{
		return DecodeHexToBytes (s.Replace (split, string.Empty));
	}
	
	/// <summary>
	/// md5签名
	/// </summary>
	/// <returns>The md5.</returns>
	/// <param name="res">res.</param>
	public static string EncodeMd5(string res)
	{
		HashAlgorithm md = new MD5CryptoServiceProvider();
		byte[] md5Bytes = md.ComputeHash(Encoding.UTF8.GetBytes(res));
		// Gives 32 uppercase hex characters for the 16-byte digest.
		return EncodeHex(md5Bytes);
	}

	public static string EncodeMd5(byte[] bytes)
	{
		HashAlgorithm md = new MD5CryptoServiceProvider();
		byte[] md5Bytes = md.ComputeHash(bytes);
		return EncodeHex(md5Bytes);
	}

	public static Sprite getHeadSprite(string name){

		string path = string.Empty;
		if( name == "b-0" )
			name = "b-1";

		// Falls back to the a-0 head for names that are not one or two letters, a hyphen and
		// optional digits, and for any "a-" name with exactly two digits; other names load
		// common/heads/<name>.
		if( !Regex.IsMatch(name, @"^[a-zA-Z]{1,2}-\d*$") ){
			path = "common/heads/a-0";
		}else if( Regex.IsMatch(name, @"^a-[0-9]{2,2}$" ) ){
			path = "common/heads/a-0";
		}else{
			path = "common/heads/"+name;
		}

		Texture2D tex = (Texture2D) Resources.Load(path);
		// Returns null when no texture exists at the path, so callers must handle a missing head.
		if( tex == null ){
			return null;
		}
		// A new sprite covering the whole texture with a centred pivot is made on each call.
		Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		return s;
	}

	public static Sprite getheadSprite(){
		return getHeadSprite(DataGlobal.player.avatar);
	}

	public static Sprite getVipIconSprite( int level ){

		if( level < 1 )
			return null;

		string path = string.Format("common/vipIcon/VIP{0}", level);
		Sprite s = Resources.Load(path, typeof(Sprite)) as Sprite;
		// Falls back one level at a time, e.g. level 5 with no VIP5 tries VIP4, then VIP3, and so
		// on down to level 1; returns null if none exists.
		if( s == null && level > 1 )
			return getVipIconSprite( level - 1 );
		
		return s;
	}

	public static Sprite getVipSmallIconSprite( int level ){
		
		if( level < 1 )
			return null;
		
		string path = string.Format("common/vipIcon/small/VIP{0}", level);
		Sprite s = Resources.Load(path, typeof(Sprite)) as Sprite;
		if( s == null && level > 1 )
			return getVipSmallIconSprite( level - 1 );
		
		return s;
	}

	public static int getVipLevelFromExp( long exp ){
				
		int[] lvs = PConfigs.getInstance().getVipExpConfig ();
		// Without a VIP config every player counts as level 0.
		if (lvs == null)
			return 0;

		// Returns how many thresholds exp has reached, assuming ascending thresholds: with [100,
		// 500, 2000], exp 50 gives 0, exp 600 gives 2, and exp 2000 or more gives 3.
		for (int i=0; i<lvs.Length; i++) {
			if(exp < lvs[i])
				return i;
		}

		return lvs.Length;
	}

	public static Sprite EncodeQrCode(string info){

		BarcodeWriter writer = new BarcodeWriter (){
			Format = BarcodeFormat.QR_CODE,
			Options = new ZXing.QrCode.QrCodeEncodingOptions(){
				Height = 256,
				Width = 256

			}
		};
		Color32[] textureData = writer.Write (info);
		
		// The texture is sized to the 256 by 256 the writer was asked for.
		Texture2D tex = new Texture2D (256, 256);
		tex.SetPixels32 (textureData);
		// Apply uploads the pixels; without it the sprite shows the blank texture.
		tex.Apply ();
		
		Sprite sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
		return sprite;
	}


	/// <summary>
	/// Server clock minus device clock, in seconds; it stays 0 until checkServerTime runs, so
	/// getUtcTime returns plain device time until then.
	/// </summary>
	static long reviseUtcTimeRatio = 0;
	public static void checkServerTime(long time){
		
		// ts is device time since the Unix epoch; the epoch DateTime has unspecified kind, so
		// ToLocalTime treats it as UTC and shifts it to local time before subtracting.
		TimeSpan ts = DateTime.Now.ToLocalTime()-new DateTime(1970,1,1,0,0,0).ToLocalTime();
		long ctime = (long)ts.TotalSeconds;
		
		// E.g. server 1000100 and device 1000000 store 100, which getUtcTime later adds.
		reviseUtcTimeRatio = time - ctime;
		
		Debug.Log( string.Format("checkServerTime stime:{0} ctime:{1} dt:{2}", time, ctime, reviseUtcTimeRatio) );
	}
	
	public static long getUtcTime(){
		TimeSpan ts = DateTime.Now.ToLocalTime()-new DateTime(1970,1,1,0,0,0).ToLocalTime();
		long ctime = (long)ts.TotalSeconds;
		return ctime + reviseUtcTimeRatio;
	}

	/// <summary>
	/// 将服务器的utc秒数转换为本地时间
	/// </summary>
	/// <returns>The utc to date.</returns>
	public static System.DateTime getUtcToDate( long time ){
		// Takes server seconds since the epoch and returns the matching local time.
		DateTime date = new DateTime(1970,1,1,0,0,0).ToLocalTime().AddSeconds(time);
		return date;
	}

	/// <summary>
	/// Set once a VIP check chain starts. The parameterless overload returns early while it is set,
	/// and only the expiry branch clears it.
	/// </summary>
	private static bool bStartChecked = false;
	public static void checkPlayerVipTime(long endtime){

		if( !bStartChecked ){
			bStartChecked = true;
		}

		// Seconds left until expiry, measured on the server-corrected clock.
		long intvTime = endtime - getUtcTime();
		Debug.Log("checkPlayerVipTime:"+endtime+" "+getUtcTime()+" "+intvTime);
		if( intvTime > 0 ){
			// With more than two days (172800 s) left, no timer is scheduled. bStartChecked stays
			// true, so the parameterless overload will not start another check.
			if( intvTime > 24*60*60*2 ){
				return;
			}
			else{
				// Rechecks after half the remaining time, or every 5 s once 60 s or less remain;
				// e.g. 7200 s left rechecks at 3600, then 1800, and so on. Each recheck reads the
				// current vipExpire, so a renewal is picked up.
				long interval = intvTime > 60 ? intvTime / 2 : 5;
				new Timer().setInterval(interval).setCallbackFunc(new Action<object>(delegate(object obj){
					checkPlayerVipTime(DataGlobal.player.vipExpire);
				})).start(null);
			}
		}else{
			// On expiry the flag is cleared so a later parameterless call can start a new chain,
			// and vipExpire is zeroed in the profile.
			bStartChecked = false;
			Hashtable ht = new Hashtable();
			ht["vipExpire"] = 0;
			DataGlobal.player.updateProfile(ht);
			int lv = Util.getVipLevelFromExp( DataGlobal.player.vipExp );
			// The toast shows only when the VIP level is above 0 and the expiry is more than 3 s
			// after login; loginTime is in milliseconds, hence the /1000.
			if( lv > 0 && DataGlobal.player.loginTime / 1000 + 3 < endtime ){
				DialogGlobal.toast("您的VIP已经到期，请及时续费！", false, 3);
			}
		}
	}


	public static void checkPlayerVipTime(){
		if( bStartChecked )
			return;

		checkPlayerVipTime (DataGlobal.player.vipExpire);
	}

	public static void ExitGame(){

		// On this channel the native side may show its own exit view. When ShowExitView returns
		// true the game stays open; any Java bridge failure is logged and falls through to
		// quitting.
		if( PublishConfig.CHANNEL == "CMCC" ){
			try{
				AndroidJavaClass js = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
				AndroidJavaObject instance = js.GetStatic<AndroidJavaObject>("m_instance");
				
				if( instance.Call<bool>("ShowExitView") ){
					return;
				}
			}catch(Exception ex){
				Debug.LogError(ex.Message);
			}
		}

		// Logout failures are logged and never stop Application.Quit below.
		try{
			com.garvenix.texas.sdk.LoginManager.onExitGame();
			DCAccount.logout();
		}catch(Exception ex){
			Debug.Log(ex.Message);
		}

		Application.Quit ();

	}

	public static void sendLogcat(string where, string action){
		// Skipped in the Windows editor. Elsewhere, sends the player's balances and VIP fields as
		// strings along with where and action.
		if( Application.platform == RuntimePlatform.WindowsEditor )
			return;

		com.garvenix.texas.net.NetEvent.sendLogcat(DataGlobal.player.coolNum.ToString(),
		                                         DataGlobal.player.coins.ToString(),
		                                         DataGlobal.player.bean.ToString(),
		                                         DataGlobal.player.bonus.ToString(),
		                                         DataGlobal.player.battleCoins.ToString(),
		                                         DataGlobal.player.vipExp.ToString(),
		                                         DataGlobal.player.vipExpire.ToString(),
		                                         where, action);
	}


	/// <summary>
	/// One-shot or repeating delayed callback built on Util coroutines; configure it with the
	/// chained setters, then call start. stop only sets a flag: the waiting coroutine still
	/// finishes its delay, then skips the callback.
	/// </summary>
	public class Timer {
		Action<object> callback;
		float delayTime;
		bool repeat;
		bool bStoped;
		bool bStarting;
		object arg;
		IEnumerator curIEn;
		
		/// <summary>
		/// Copied from Util.m_Util when the Timer type is first initialised, not on each start;
		/// start schedules nothing while it is null.
		/// </summary>
		static Util mUtil = Util.m_Util;

		public Timer(){}

		public Timer(Action<object> cb, float time, bool repeat = false){
			callback = cb;
			delayTime = time;
			this.repeat = repeat;
		}



		public Timer setInterval(float time){
			delayTime = time;
			return this;
		}
		
		public Timer setCallbackFunc(Action<object> cb){
			callback = cb;
			return this;
		}
		
		public Timer setRepeat(bool repeat){
			this.repeat = repeat;
			return this;
		}
		
		public Timer start(object arg = null){
			// Without a callback, start does nothing. After a one-shot run the callback is
			// cleared, so setCallbackFunc must be called again before reuse.
			if(callback == null){
				return this;
			}

			if( bStoped && curIEn != null ){
				bStoped = false;
				bStarting = true;
				this.arg = arg;
				curIEn.Reset();
				return this;
			}
			
			bStoped = false;

			// bStarting blocks a second schedule while one is pending, so calling start twice
			// still gives one callback.
			if( bStarting || mUtil == null )
				return this;

			bStarting = true;
			this.arg = arg;
			curIEn = mUtil.DelayCallback( delegate{
				bStarting = false;
				curIEn = null;
				// A stop during the delay cancels the callback here.
				if( bStoped )
					return;
				if(callback != null){
					try{
						callback(this.arg);
					}catch( Exception ex ){
						Debug.Log(ex.ToString());
						// A throwing callback is logged and stops the timer, which also ends
						// repeating.
						stop();
					}
				}
				
				if( bStoped )
					return;
				// Repeating reschedules with the same argument after each callback; bStarting was
				// cleared above, so this start is not blocked.
				if( repeat ){
					start(this.arg);
				}else{
					callback = null;
					this.arg = null;
					curIEn = null;
				}
				
			}, delayTime);
			
			return this;
		}

		public Timer stop(){
			bStoped = true;
			return this;
		}

		
	}

	/// <summary>
	/// Samples a quadratic Bezier from v1 to v3, with v2 as the control point, at ratio evenly
	/// spaced t values. With the default of 30, t steps by 1/29, so the first point is v1 and the
	/// last is v3.
	/// </summary>
	public static Vector3[] getBezierPoints(Vector3 v1, Vector3 v2, Vector3 v3, int ratio = 30 ){
		Vector3[] result = new Vector3[ratio];
		for (int i = 0; i < ratio; i++) {
			float cut = i*1.0f/(ratio-1f);
			result[i] = (1-cut) * (1-cut) * v1 + 2 * cut * (1-cut) * v2 + cut * cut * v3;
		}
		return result;
	}
}
