/*
 * Gathers a line of text from the player and reports it through a static callback. ShowInput
 * stores the callback and character limit. On iOS or Android it opens a native plugin dialog whose
 * JSON messages OnCustomInputAction handles; elsewhere it sets a flag so Update reads keys every
 * frame. Both paths pass the current string to the callback on each change and call it with no
 * argument when input ends. The callback and flag are static, and Close acts through the _instance
 * set in Awake, so all instances share one input session.
 */
using UnityEngine;

namespace GalraLio.Helpers
{
	public class InputHelper : MonoBehaviour
	{
        public delegate void CustomInputEnd(string data = null);
        /// <summary>
        /// Null means nothing is listening; the Return path in Update and message code 0 both clear
        /// it, so a finished session stops receiving updates.
        /// </summary>
        static CustomInputEnd CustomInputCallBack;
        public static InputHelper _instance;
        AndroidJavaObject _input;
        static bool keyboardInput;
        /// <summary>
        /// Text so far; on devices it keeps the full plugin text, untruncated, so the next
        /// message's length difference can be measured against it.
        /// </summary>
        string currentInputString = string.Empty;
        int maxCharacters;
        int keyboardHeight;

		void Awake ()
		{
			_instance = GetComponent <InputHelper>();
        }

        private void Update()
        {
            if (keyboardInput)
            {
                // Return ends input, stops polling and clears the callback.
                if (Input.GetKeyDown(KeyCode.Return))
                {
                    // The callback is copied and cleared before it runs, so a callback that calls
                    // ShowInput again keeps its newly set callback instead of having it wiped.
                    CustomInputEnd endCallBack = CustomInputCallBack;
                    CustomInputCallBack = null;
                    keyboardInput = false;
                    if (endCallBack != null)
                        endCallBack();
                    return;
                }
                if (Input.GetKeyDown(KeyCode.Backspace))
                {
                    if (currentInputString.Length > 0)
                    {
                        currentInputString = currentInputString.Substring(0, currentInputString.Length - 1);
                        if (CustomInputCallBack != null)
                            CustomInputCallBack(currentInputString);
                    }
                }
                else
                {
                    if (Input.anyKey)
                    {
                        string key = Input.inputString;
                        if (key != string.Empty)
                        {
                            currentInputString += key;
                            // Typed or pasted text is appended first, then cut back: with a limit
                            // of 18, a 17-character string plus a pasted "abc" reaches 20 and is
                            // trimmed to 18.
                            if (currentInputString.Length > maxCharacters)
                                currentInputString = currentInputString.Substring(0, maxCharacters);
                            if (CustomInputCallBack != null)
                                CustomInputCallBack(currentInputString);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Show the input. Callback return nikname what user input
        /// </summary>
        /// <param name="callBack">CallBack.</param>
        /// <param name="inputText"> текст по умолчанию </param>
        /// <param name = "maxCharacters_"> Параметр не отработает, если показывать инпут на IOS или android ДС</param>
        public void ShowInput(string inputText, CustomInputEnd callBack, int maxCharacters_ = 18)
        {
            Debug.Log("INPUT SHOW");
            CustomInputCallBack = callBack;
            keyboardHeight = 0;
            maxCharacters = maxCharacters_;
            currentInputString = inputText;
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                OpenOnDevices(inputText);
                // Polling stays off so Update ignores desktop keys while the native dialog handles
                // input.
                keyboardInput = false;
            }
            else
            {
                keyboardInput = true;
            }
        }

		void OpenOnDevices (string inputText)
		{
			// Any earlier plugin object is closed and disposed first, so at most one is held at a
			// time.
			if (_instance._input != null)
				Close ();
			
			_instance._input = new AndroidJavaObject ("ru.mopsicus.custominput.Plugin");
			_instance._input.Call ("show", inputText, false);
		}

		/// <summary>
		/// Close the input dialog window.
		/// </summary>
		public static void Close ()
		{	
            keyboardInput = false;
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                if (_instance._input != null) {
				    _instance._input.Call ("close");			
				    _instance._input.Dispose ();
				    _instance._input = null;
			    }
            }
        }

		void OnCustomInputAction (string data)
		{
			Debug.Log ("INPUT ACTION " + data);
			// Messages are JSON objects whose integer "code" selects the case: 0 ends input, 1
			// reports the keyboard height, and 2 carries the current text in "data".
			var j = (NiceJson.JsonObject)NiceJson.JsonNode.ParseJsonString (data);
			int code = (int)j ["code"];
			switch (code) {
			case 0:
				if (CustomInputCallBack != null) {
					CustomInputCallBack ();
					CustomInputCallBack = null;
				}
				break;
			case 1:
				keyboardHeight = (int)j ["data"];
				Debug.Log ("keyboard height = " + keyboardHeight);
				break;
			case 2:
                    string inputString = (string)j["data"];
                    // A positive difference means characters were added. Past the limit, growth
                    // trims to the limit while shrinking trims shorter: with limit 18, old text 21
                    // and new text 19, extraChar is -2 and 16 characters are sent.
                    int extraChar = inputString.Length - currentInputString.Length;
                    string sendString = inputString;
                    if (inputString.Length > maxCharacters)
                    {
                        if (extraChar >= 0)
                            sendString = inputString.Substring(0, maxCharacters);
                        else
                            sendString = inputString.Substring(0, Mathf.Clamp(maxCharacters + extraChar, 0, maxCharacters));
                    }
                    currentInputString = inputString;
                    if (CustomInputCallBack != null)
                        CustomInputCallBack(sendString);
                    break;
                }
		}

        public void TestInput()
        {
            ShowInput(string.Empty, null);
        }
	}
}
