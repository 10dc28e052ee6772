using System.Collections.Generic;
using UnityEngine;
using VelnoLia.SimpleTween;

namespace VelnoLia.TunnelRush {
	/// <summary>
	/// The manager of all GUIScreens. 
	/// </summary>
	public class MenuControl : MonoBehaviour {
		/// <summary>
		/// Filled in Awake with every GUIScreen under this object, inactive ones included, and
		/// reused by Start.
		/// </summary>
		private GUIScreen[] screens;
		private GUIScreen activeChrome;
		/// <summary>
		/// All static members read this; it is set in Awake, and the last MenuControl to wake
		/// replaces any earlier one.
		/// </summary>
		private static MenuControl instance;
		private GUIScreen currentScreen;

		/// <summary>
		/// Keyed by GameObject name, so two screens with the same name make Dictionary.Add throw
		/// during registration.
		/// </summary>
		private Dictionary<string,GUIScreen> screenLookup = new Dictionary<string,GUIScreen>();
		/// <summary>
		/// History of screens. Forward appends and Backward removes the current one, so the entry
		/// before the last is where going back lands.
		/// </summary>
		private List<GUIScreen> openScreens = new List<GUIScreen>();
		private GameObject loadingScreen;

		/// <summary>
		/// While true, OpenScreen skips its "already current" shortcut. It starts true and
		/// CloseAllScreens sets it true again.
		/// </summary>
		private bool menusReset = true;

		/// <summary>
		/// the screen that is currently active
		/// </summary>
		/// <value>The current screen.</value>
		public static GUIScreen CurrentScreen {
			get { return instance.currentScreen; }
			set { instance.currentScreen = value; }
		}

		/// <summary>
		/// Determines whether a screen is currently active
		/// </summary>
		/// <returns><c>true</c> if is current screen the specified screenName; otherwise, <c>false</c>.</returns>
		/// <param name="screenName">Screen name.</param>
		public static bool IsActiveScreen(string screenName) {
			return instance.currentScreen!=null && instance.currentScreen.name==screenName;
		}

		/// <summary>
		/// Collects all GUIScreens parented under this object, registers them by name
		/// and hides them, together with the loading screen.
		/// </summary>
		private void Awake() {
			instance = this ;

			//get each child menu and store it in a dictionary
			screens = GetComponentsInChildren<GUIScreen>(true);

			Transform loadingTransform = transform.Find("LoadingScreen");

			if(loadingTransform != null){
				loadingScreen = loadingTransform.gameObject;
				loadingScreen.SetActive(false);
			}

			// Each screen is registered before it is hidden, so a duplicate name stops Awake
			// partway through the list.
			for (int i=0 ; i<screens.Length ; i++) {
				RegisterScreen( screens[i] );
				screens[i].gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Initialise the children!
		/// </summary>
		private void Start(){
			// Start runs after every Awake, so all screens are registered and hidden before they
			// cache UI items.
			for(int i=0; i<screens.Length; i++){
				screens[i].CacheUIItems();
				screens[i].OnBeforeOpen();
			}
		}
		
		/// <summary>
		/// adding a screen to the menu dictionary so controlled and looked up by name
		/// </summary>
		/// <param name="newScreen">New screen.</param>
		private void RegisterScreen(GUIScreen newScreen){
			screenLookup.Add( newScreen.name , newScreen );
		}

		/// <summary>
		/// Dictionary lookup of screen and then calling TransitionToScreen to perform the transition
		/// </summary>
		/// <param name="screenName">Screen name.</param>
		private void OpenScreen(string screenName, Callback callback=null, TransitionDirection transition=TransitionDirection.Forward){
			if(screenName==null)
				return;
				
			if(!screenLookup.ContainsKey(screenName)){
				Debug.LogError("No Menu Found Named "+screenName);
				return;
			}

			// if the open screen is already active, then return
			if( currentScreen!=null && currentScreen.name==screenName && !menusReset ){
				if(callback != null)
					callback();
				return;
			}

			menusReset = false;

			GUIScreen screen = screenLookup[screenName];

			//if there is no screen open then and this screen has a chrome
			//then open the chrome first then this scree
			if(openScreens.Count == 0 && activeChrome == null && screen.screenChrome != null){

				activeChrome = screen.screenChrome;

				activeChrome.Open(transition, ()=>{
					TransitionToScreen(screen, callback, transition);
				});

			}
			else{
				TransitionToScreen(screen,callback,transition);
			}
		}

		private void TransitionToScreen(GUIScreen screen, Callback callback=null, TransitionDirection transition=TransitionDirection.Forward){
			menusReset = false;
			//manage menus currently open
			if(transition==TransitionDirection.Forward && screen!=null){
				// A Forward move always appends, even when the screen is already current and the
				// early return below is taken.
				openScreens.Add(screen);
			}
			else if(transition==TransitionDirection.Backward){
				openScreens.Remove(currentScreen);
			}

			//if the screen is already current we can exit here
			if(currentScreen==screen) {
				if(callback != null)
					callback();
				return;
			}

			//gradually transition screen
			if(currentScreen!=null){
				// currentScreen changes only after the close finishes, so during the fade it still
				// names the outgoing screen.
				currentScreen.Close(transition, () => {
					currentScreen = screen;
					
					if(screen!=null)
						screen.Open(transition, callback);
					else if(callback != null) {
						callback();
					}
				});
			}
			else{
				currentScreen = screen;
				
				if(screen != null)
					screen.Open(transition, callback);
				else if(callback != null) callback();
			}
		}

		/// <summary>
		/// a helper method to connect the menu OK/Back buttons
		/// </summary>
		public void GoBack(){
			NavigateBack();
		}

		/// <summary>
		/// Example: with history [A, B, C] and C current, going back removes C and opens B. With
		/// history [A], it goes to no screen and closes the chrome.
		/// </summary>
		private void NavigateBack(Callback callback=null) {
			//if the menu list is "forward" position, then there is nothing to go back to
			if( openScreens.Count == 0 ) {
				if(callback != null) {
					callback();
				}
				return;
			}

			//if there is one entry only that means we will be moving screen to none through "back" direction
			if( openScreens.Count == 1 ) {
				// The chrome closes only after the last screen has finished closing.
				TransitionToScreen( null , () => {
					if(activeChrome!=null) {
						activeChrome.Close(TransitionDirection.Backward);
						activeChrome = null;
					}

					if(callback!=null)
						callback();
				}
					,TransitionDirection.Backward);
			}
			//else present the last element in the list
			else {
				TransitionToScreen( openScreens[openScreens.Count-2] , callback, TransitionDirection.Backward);
			}
		}

		/// <summary>
		/// closes all screens - normally used when transitioning back to main screen from a different section
		/// </summary>
		private void CloseAllScreens(){
			// Screens are deactivated at once, with no transitions and no callbacks.
			for (int i=0 ; i<openScreens.Count ; i++) {
				openScreens[i].gameObject.SetActive(false);
			}
			
			openScreens.Clear();
			currentScreen = null;

			menusReset = true;
			
			if(activeChrome!=null) {
				activeChrome.gameObject.SetActive(false);
			}
    
			activeChrome = null;
		}

		public static void FadeOut(float duration=0f, Callback callback=null){
		}

		public static void FadeIn(float duration=1f, Callback callback=null){
		}

		/// <summary>
		/// adds a screen to the menu lookup
		/// </summary>
		/// <param name="newScreen">New screen.</param>
		public static void AddScreen(GUIScreen newScreen){
			instance.RegisterScreen(newScreen);
			newScreen.CacheUIItems();
		}

		/// <summary>
		/// determines if a screen is available
		/// </summary>
		/// <returns><c>true</c> if the specified newScreen exists; otherwise, <c>false</c>.</returns>
		/// <param name="newScreen">New screen.</param>
		public static bool HasScreen(GUIScreen newScreen){
			return instance.screenLookup.ContainsKey(newScreen.name);
		}

		/// <summary>
		/// wrapper function for opening a menu screen
		/// </summary>
		/// <param name="screenName">Screen name.</param>

		public static void OpenMenu(string screenName, Callback callback=null) {
			Debug.Log("OpenMenu " + screenName);
			instance.OpenScreen(screenName, callback, TransitionDirection.Forward);
		}

		/// <summary>
		/// a wrapper function for closing a menu screen
		/// </summary>

		public static void CloseMenu(Callback callback=null) {
			Debug.Log("Close Menu");
			instance.NavigateBack(callback);
		}

		/// <summary>
		/// a wrapper function for close all
		/// </summary>
		public static void CloseAll(){
			Debug.Log("Close All");
			instance.CloseAllScreens();
		}

		/// <summary>
		/// wrapper function for finding a menu screen
		/// </summary>
		/// <returns>The screen.</returns>
		/// <param name="screenName">Screen name.</param>
		public static GUIScreen GetScreen(string screenName) {
			// Returns null for an unknown name instead of throwing.
			if( instance.screenLookup.ContainsKey(screenName)) return instance.screenLookup[screenName];

			return null;
		}
		
		/// <summary>
		/// wrapper function for displaying the loading screen
		/// </summary>
		/// <param name="isLoading">If set to <c>true</c> is loading.</param>
		public static void SetLoadingScreenActive(bool isLoading){
			if(instance.loadingScreen!=null){
				instance.loadingScreen.SetActive(isLoading);
			}
		}
	}
}
