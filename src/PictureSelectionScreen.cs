#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Chopin;
#endregion
namespace PictureSlider
{
	/// <summary>
	/// The screen where the player picks the picture to play with
	/// </summary>
	internal class PictureSelectionScreen : GameScreen
	{
		/// <summary>
		/// The index of the currently selected picture
		/// </summary>
		static int selectedPictureIndex = 0;
		
		/// <summary>
		/// The amount of space between the thumbnails on the carousel
		/// </summary>
		private const float THUMBNAIL_SPACING = 100f;

		/// <summary>
		/// How far to the left or the right of the screen that the thumbnails should be placed to be 
		/// off-screen
		/// </summary>
		private const float THUMBNAIL_OFFSCREEN_OFFSET = 1000f;
		
		/// <summary>
		/// Incremented when Update gets called; used to control how quickly the user can shift to the
		/// next picture
		/// </summary>
		private int shiftTimeElapsed;
		
		/// <summary>
		/// The set of available thumbnails
		/// </summary>
		static List<PictureThumbnail> thumbnails;

		/// <summary>
		/// Indicates whether the user has seen the trial popup from Update or not
		/// </summary>
		static bool shownTrialNotice = false;
		
		/// <summary>
		/// The object to draw to when the pictures spin around
		/// </summary>
		private SpriteBatch thumbnailSpriteBatch;

		/// <summary>
		/// The texture that gets placed over the thumbnails for trial version purposes
		/// </summary>
		private Texture2D lockTexture;
		
		/// <summary>
		/// The position on the image, relative to its top-left corner, of the center of the texture
		/// </summary>
		private Vector2 lockTextureCenter;
		
		/// <summary>
		/// The color to put over the thumbnails in the trial version 
		/// </summary>
		private Color lockedThumbnailColor;
		
		/// <summary>
		/// Creates all of the picture thumbnails that we want to show
		/// </summary>
		/// <param name="content">
		/// The location to load the images from
		/// </param>
		public static void InitializeThumbnails(ContentManager content)
		{
			// The list order is the carousel order and selectedPictureIndex indexes into it, so
			// reordering changes which picture is selected by default. Picture names also key the
			// saved best-move records, so renaming one loses that picture's progress.
			thumbnails = new List<PictureThumbnail>();
			
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Fountains", Texture = content.Load<Texture2D>("Pictures\\fountains") } });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Gazebo", Texture = content.Load<Texture2D>("Pictures\\gazebo") } });
			
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Gears", Texture = content.Load<Texture2D>("Pictures\\gears") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Glacier", Texture = content.Load<Texture2D>("Pictures\\glacier") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Goat", Texture = content.Load<Texture2D>("Pictures\\goat") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Golden Gate", Texture = content.Load<Texture2D>("Pictures\\GoldenGate") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Island", Texture = content.Load<Texture2D>("Pictures\\island") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Lavender", Texture = content.Load<Texture2D>("Pictures\\lavender") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Light Post", Texture = content.Load<Texture2D>("Pictures\\lightpost") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Lion", Texture = content.Load<Texture2D>("Pictures\\lion") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Nativity", Texture = content.Load<Texture2D>("Pictures\\nativity") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Night Fountain", Texture = content.Load<Texture2D>("Pictures\\nightfountain") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "North Pole", Texture = content.Load<Texture2D>("Pictures\\northpole") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Plate", Texture = content.Load<Texture2D>("Pictures\\plate") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Pond", Texture = content.Load<Texture2D>("Pictures\\pond") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Prizes", Texture = content.Load<Texture2D>("Pictures\\prizes") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Rainier", Texture = content.Load<Texture2D>("Pictures\\rainier") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Refreshments", Texture = content.Load<Texture2D>("Pictures\\Refreshments") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "River", Texture = content.Load<Texture2D>("Pictures\\river") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Rocks", Texture = content.Load<Texture2D>("Pictures\\rocks") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Room", Texture = content.Load<Texture2D>("Pictures\\room") }, FullVersionOnly = true });			
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "SanFrancisco", Texture = content.Load<Texture2D>("Pictures\\SanFran") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Snoqualmie Falls", Texture = content.Load<Texture2D>("Pictures\\snoqualmie") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Snow", Texture = content.Load<Texture2D>("Pictures\\snow") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Creepy Snowman", Texture = content.Load<Texture2D>("Pictures\\snowman") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Storm", Texture = content.Load<Texture2D>("Pictures\\storm") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Stuffed Animals", Texture = content.Load<Texture2D>("Pictures\\StuffedAnimals") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Table", Texture = content.Load<Texture2D>("Pictures\\table") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Trees in Snow", Texture = content.Load<Texture2D>("Pictures\\treesinsnow") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Trellas", Texture = content.Load<Texture2D>("Pictures\\trellas") }, FullVersionOnly = true });
			
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Airport", Texture = content.Load<Texture2D>("Pictures\\airport") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Alcatraz", Texture = content.Load<Texture2D>("Pictures\\alcatraz") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Angry Baby", Texture = content.Load<Texture2D>("Pictures\\AngryBaby") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Balloons", Texture = content.Load<Texture2D>("Pictures\\balloons") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Bathroom", Texture = content.Load<Texture2D>("Pictures\\bathroom") }, FullVersionOnly = true });			
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Bear", Texture = content.Load<Texture2D>("Pictures\\bear") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Boats", Texture = content.Load<Texture2D>("Pictures\\boats") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Books", Texture = content.Load<Texture2D>("Pictures\\books") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Buffalo", Texture = content.Load<Texture2D>("Pictures\\buffalo") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Car", Texture = content.Load<Texture2D>("Pictures\\car") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Cliffs", Texture = content.Load<Texture2D>("Pictures\\cliffs") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Crab", Texture = content.Load<Texture2D>("Pictures\\crab") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Dock", Texture = content.Load<Texture2D>("Pictures\\dock") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Duck", Texture = content.Load<Texture2D>("Pictures\\duck") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Easter Eggs", Texture = content.Load<Texture2D>("Pictures\\eggs") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Factory", Texture = content.Load<Texture2D>("Pictures\\factory") }, FullVersionOnly = true });
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Flower", Texture = content.Load<Texture2D>("Pictures\\flower") }, FullVersionOnly = true });
			// This entry, like the first two, has no FullVersionOnly flag, so it is playable in
			// trial; that makes the three pictures the trial notice mentions.
			thumbnails.Add(new PictureThumbnail { Picture = new Picture { Name = "Fog", Texture = content.Load<Texture2D>("Pictures\\fog") } });
		}
		
		/// <summary>
		/// A picture shown on the carousel
		/// </summary>
		private class PictureThumbnail
		{
			/// <summary>
			/// Gets or sets the picture that will show up underneath the lock if the user is in 
			/// trial mode
			/// </summary>
			public Picture Picture { get; set; }
			
			/// <summary>
			/// Gets the offset into the picture of the center of the texture
			/// </summary>
			public Vector2 Center
			{
				get
				{
					// Half the texture size in texture pixels, used as the origin so the picture
					// is drawn centered on its position.
					return new Vector2(Picture.Texture.Width, Picture.Texture.Height) / 2;
				}
			}
			
			/// <summary>
			/// Gets the position that the user is moving towards as he or she shifts through the list 
			/// of pictures
			/// </summary>
			public Vector2 DesiredPosition;
			
			/// <summary>
			/// Gets the current position of the picture as the user shifts through the list of pictures
			/// </summary>
			public Vector2 CurrentPosition;
			
			/// <summary>
			/// Gets or sets a value indicating whether the picture is currently being drawn on-screen;
			/// used in conjunction with CurrentPosition
			/// </summary>
			public bool Visible { get; set; }
			
			/// <summary>
			/// Gets or sets a value indicating whether the picture is a member of the full version only
			/// </summary>
			public bool FullVersionOnly { get; set; }
			
			/// <summary>
			/// Gets or sets the percentage complete for this photo
			/// </summary>
			public string PercentCompleteString { get; set; }
		}
		
		/// <summary>
		/// Constructs a new PictureSelectionScreen 
		/// </summary>
		public PictureSelectionScreen()
			: base()
		{
			this.TransitionOnTime = TimeSpan.FromSeconds(.5);
			this.TransitionOffTime = TimeSpan.FromSeconds(.5);
			// Gray at 220 alpha dims locked pictures while keeping them slightly see-through.
			lockedThumbnailColor = new Color(Color.Gray, 220);
		    
		    // When this screen shows, update the percentage complete labels
		    TransitionOn += (sender, e) => 
		    	{
		    		// Recomputed on every transition on so results from a puzzle just finished
		    		// appear when the player returns here.
		    		UpdatePercentageCompleteLabels();
		    	};
		}

		/// <summary>
		/// Loads the graphics content from the content manager, if needed
		/// </summary>
		public override void LoadContent()
		{
            lockTexture = ScreenManager.Game.Content.Load<Texture2D>("lock");
            lockTextureCenter = new Vector2(lockTexture.Width / 2f, lockTexture.Height / 2f);
            
            // Positions are laid out before the override below, so the visible thumbnails start
            // off-screen to the right and slide in to their desired spots.
            this.CenterOnSelectedPicture();
            
            
            foreach (var thumbnail in thumbnails)
            {
                if (thumbnail.Visible)
                {
                    // Only visible thumbnails are moved; hidden ones keep their parked positions
                    // from CenterOnSelectedPicture.
                    thumbnail.CurrentPosition = ScreenManager.ScreenCenter + new Vector2(THUMBNAIL_OFFSCREEN_OFFSET, 0);
                }
            }

            titleString = "Pick your puzzle";
            ControlsText = "[A] Select    [B] Cancel     [LSH] Change Selection";
            
            this.thumbnailSpriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
            
            this.MusicCueName = "MenuMusic";
 
            // Resets elapsed time so the time spent loading content does not show up as one long
            // frame in the slide animation.
            ScreenManager.Game.ResetElapsedTime();
		}

		/// <summary>
		/// Allows the screen to run logic such as updating the transition position. Unlike HandleInput, 
		/// this method is called regardless of whether the screen is active, hidden, or in the middle of
		/// a transition.
		/// </summary>
		/// <param name="gameTime">
		/// A <see cref="GameTime"/> object containing timing information
		/// </param>
		/// <param name="otherScreenHasFocus">
		/// A <see cref="System.Boolean"/> indicating whether another screen has focus
		/// </param>
		/// <param name="coveredByOtherScreen">
		/// A <see cref="System.Boolean"/> indicating whether another screen is covering this screen
		/// </param>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
			
			// The notice appears at most once until cleared; selecting a locked picture resets the
			// flag so it shows again on the next Update.
			if (!shownTrialNotice && Guide.IsTrialMode && !Guide.IsVisible)
			{
				try
				{
					Guide.BeginShowMessageBox(
						ControllingPlayer.Value,
						"Trial Version Notice",
						"The trial version of this game only includes 3 of the 50 pictures featured in the full version of the game.\n\nWould you like to purchase the game right now and unlock all the pictures?",
						new string[] { "Buy Game", "Continue Trial" },
						0,
						MessageBoxIcon.Alert,
						ar =>
						{
							var result = Guide.EndShowMessageBox(ar);
							// A null result (the guide dismissed without a choice) is treated as
							// choosing the second button, "Continue Trial".
							var chosenButton = result ?? 1;
							if (chosenButton == 0)
							{
								// Show the marketplace so the player can buy the game
                                ScreenManager.AddScreen(new MarketplaceScreen(), ControllingPlayer);
							}
						},
						null);
					
					// Only marked as shown once the guide accepted the request; if
					// BeginShowMessageBox throws, the flag stays false and the next Update tries
					// again.
					shownTrialNotice = true;
				}
				catch (InvalidOperationException)
				{
				    
				}
            }

            // If the screen is in the foreground, update the position of all pictures
		    if(IsActive || IsExiting)
            {
                UpdatePictureLoop(gameTime);
		    
    			// Accumulated in milliseconds and compared against 500 in HandleInput, so the
    			// selection changes at most about twice a second.
    			shiftTimeElapsed += (int)gameTime.ElapsedGameTime.TotalMilliseconds;
            }
		}

		/// <summary>
		/// Respond to some user input on the screen
		/// </summary>
		/// <param name="input">
		/// A <see cref="InputState"/> which represents the known input data.
		/// This includes the current screen state.
		/// </param>
		public override void HandleInput(InputState input)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			
			PlayerIndex playerIndex;

			// Ignore button presses, if not enough time has elapsed
		    if(shiftTimeElapsed > 500)
		    {
                if (input.IsNewButtonPress(Buttons.LeftThumbstickRight, ControllingPlayer, out playerIndex) ||
                    input.IsNewKeyPress(Keys.Right, ControllingPlayer, out playerIndex))
                {
                    ScreenManager.Game.GetService<EventingComponent>().TriggerEvent("StandardEvents.MenuMove");

                    shiftTimeElapsed = 0;

                    ShiftSelectedPictureRight();
                }
                else if (input.IsNewButtonPress(Buttons.LeftThumbstickLeft, ControllingPlayer, out playerIndex) ||
                    input.IsNewKeyPress(Keys.Left, ControllingPlayer, out playerIndex))
                {
                    ScreenManager.Game.GetService<EventingComponent>().TriggerEvent("StandardEvents.MenuMove");

                    shiftTimeElapsed = 0;

                    ShiftSelectedPictureLeft();
                }
		    }
		    
			if (input.IsMenuCancel(ControllingPlayer, out playerIndex))
			{
			    ScreenManager.Game.GetService<EventingComponent>().TriggerEvent("StandardEvents.MenuBack");

				ExitScreen();
			}
			else if (input.IsMenuSelect(ControllingPlayer, out playerIndex))
			{
                ScreenManager.Game.GetService<EventingComponent>().TriggerEvent("StandardEvents.MenuSelect");

                // Selecting a locked picture in trial mode does not start a puzzle; clearing the
                // flag makes Update show the purchase notice again.
                if (thumbnails[selectedPictureIndex].FullVersionOnly && Guide.IsTrialMode)
                {
                    shownTrialNotice = false;
                }
                else
                {
				    ScreenManager.AddScreen(new NumSquareSelectionScreen(thumbnails[selectedPictureIndex].Picture), ControllingPlayer);
                }				
			}
		}

		/// <summary>
		/// Signals to this PictureSelectionScreen that it should exit         
		/// </summary>
		/// <remark>
		/// Used as a GameScreen event handler
		/// </remark>
        public override void ExitScreen()
        {
            // Move all pictures off-screen
            foreach (var thumbnail in thumbnails)
            {
                // All targets are set off to the right; Update keeps animating only while
                // IsExiting, and only visible thumbnails move.
                thumbnail.DesiredPosition = ScreenManager.ScreenCenter + new Vector2(THUMBNAIL_OFFSCREEN_OFFSET, 0);
            }


            // Call the base, which sets the necessary flags
            base.ExitScreen();
        }

		/// <summary>
		/// This is called when the PictureSelectionScreen should draw itself.
		/// </summary>
		/// <param name="gameTime">
		/// A <see cref="GameTime"/> object containing timing information
		/// </param>
		public override void Draw(GameTime gameTime)
		{
            // The carousel uses its own sprite batch with depth sorting, drawn before the title
            // and controls so those appear on top.
            DrawPictureLoop();
		    
			SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
			
			spriteBatch.Begin();
			
			this.DrawScreenTitle(spriteBatch);
			this.DrawControlsHelpBox(spriteBatch);
			
			spriteBatch.End();
		}
		
		/// <summary>
		/// Shifts the list of pictures to the left by one
		/// </summary>
	    private void ShiftSelectedPictureRight()
	    {
	        // Wraps from the last picture back to the first.
	        selectedPictureIndex = (selectedPictureIndex + 1) % thumbnails.Count;
            
            CenterOnSelectedPicture();
	    }
	    
		/// <summary>
		/// Shifts the list of pictures to the right by one
		/// </summary>
	    private void ShiftSelectedPictureLeft()
	    {
	        // Wraps from the first picture to the last, avoiding the negative result % would give.
	        selectedPictureIndex = (selectedPictureIndex == 0 ? thumbnails.Count - 1 : selectedPictureIndex - 1);
            CenterOnSelectedPicture();
	    }
	    
	    /// <summary>
	    /// Updates the desired positions of each thumbnail, based on the index of the selected thumbnail
	    /// </summary>
	    private void CenterOnSelectedPicture()
        { 
	        for(int i = 0; i < thumbnails.Count; i++)
	        {
	            int offset = OffsetFromSelection(i);
	            var thumbnail = thumbnails[i];
	            // Pictures four or more steps away jump straight to a parking spot 400 px from
	            // center instead of sliding, so a wrap-around never sweeps them across the
	            // carousel. Only those exactly four away stay visible, as the outermost edge
	            // pictures; with 100 px spacing they sit one slot beyond the ±300 px of the
	            // nearest three.
	            if(Math.Abs(offset) >= 4)
	            {
	                thumbnail.Visible = (Math.Abs(offset) == 4);
                    thumbnail.DesiredPosition = ScreenManager.ScreenCenter + (offset > 0 ? new Vector2(400, 0) : new Vector2(-400, 0));
                    // Snapping CurrentPosition here means a newly revealed edge picture appears in
                    // place rather than animating in from wherever it was last drawn.
                    thumbnail.CurrentPosition = thumbnail.DesiredPosition;
	            }
	            else
	            {	                
	                thumbnail.Visible = true;
	                thumbnail.DesiredPosition = ScreenManager.ScreenCenter + new Vector2(THUMBNAIL_SPACING * offset, 0);
	            }
	        }
        }

        /// <summary>
        /// Updates all the percentage complete labels based on the number of cells the player's picked
        /// correctly in preceding games
        /// </summary>
	    private void UpdatePercentageCompleteLabels()
	    {
	        var playerData = PlayerData.GetPlayerData(ScreenManager.Game, ControllingPlayer.Value);
	        var numSquares = new int[] { 3, 4, 5, 6, 7 };
	        
	        foreach(var t in thumbnails)
	        {
	            int percent = 0;
	            // Each of the five grid sizes counts 20%, so a picture solved at all five sizes
	            // reads 100%; the label reflects which sizes have a best-moves entry, not how good
	            // the result was.
	            foreach(var n in numSquares)
	            {
	                var index = new PictureIndex(t.Picture.Name, n);
	                if(playerData.BestMoves.ContainsKey(index))
	                {
	                    percent += 20;
	                }
	            }

	            t.PercentCompleteString = string.Format("{0}%", percent);
	        }
	    }
	    
		/// <summary>
	    /// <para>
	    /// Returns how far the given thumbnail is from the selected thumbnail
	    /// </para>
	    /// <para>
	    /// Examples:
	    /// </para>
	    /// <para>
	    /// 2 would be returned for the image that is two tiles to the right of the selected
	    /// image, and -2 would be returned for the image two tiles to the left.
	    /// </para>
	    /// <para>
	    /// Assume there are 10 photos in the list, the first having index 1 and the last one
	    /// having index 10. If the selection index was 1, the OffsetFromSelection function
	    /// for the picture with index 2 would return 1, and for the picture with
	    /// index 10, it would return -1.
	    /// </para>
	    /// </summary>
	    /// <param name="index">The index of the thumbnail in the thumbnails field</param>
	    private int OffsetFromSelection(int index)
	    {
	        // Get the distance from the selected element going upwards
	        int distanceUp = GetDistanceFromSelection(index, +1);

	        // Get the distance from the selected element going downwards
	        int distanceDown = GetDistanceFromSelection(index, -1);

	        // Return the closer of the two distances
	        if(distanceDown < distanceUp)
	        {
	            return -distanceDown;
	        }
	        else
	        {
	            return distanceUp;
	        }
	    }

		/// <summary>
	    /// Assuming that the element at indexToFind is on the opposite side of the selection in the
	    /// given direction (either direction +1 or direction -1 must be used), this returns how far the
	    /// user has to go to loop back to indexToFind
	    /// </summary>
		/// <returns>the distance</returns>
	    private int GetDistanceFromSelection(int indexToFind, int direction)
	    {
	        int distance = 0;	        
	        int finger = selectedPictureIndex;

	        // The modulo only wraps upward; stepping down from 0 gives -1, which the next check
	        // maps to the last index. If indexToFind is not a valid index this loop never ends.
	        while (finger != indexToFind)
	        {
	            finger = (finger + direction) % thumbnails.Count;
	            if (finger < 0)
	            {
	                finger = thumbnails.Count - 1;
	            }

	            distance++;
	        }

	        return distance;
	    }
	    
	    private void UpdatePictureLoop(GameTime gameTime)
        {
            foreach(var pic in thumbnails)
            {

                if (pic.Visible)
                {
                    // Move the current position towards the desired position
                    Vector2 distanceToGo = pic.DesiredPosition - pic.CurrentPosition;
                    // Only X is compared because all carousel positions share the screen center's
                    // Y.
                    float distanceToGoLength = Math.Abs(distanceToGo.X);
                    if (distanceToGoLength < 1)
                    {
                        // Within a pixel, snap to the destination
                        pic.CurrentPosition = pic.DesiredPosition;
                    }
                    else
                    {
                        // Move in that direction
                        pic.CurrentPosition += distanceToGo * (gameTime.ElapsedGameTime.Milliseconds / 500f);
                    }
                }
            }
	    }
	    
	    private void DrawPictureLoop()
	    {
	    	Vector2 thumbnailSize = new Vector2(400, 400);
	    	Vector2 minThumbnailSize = new Vector2(40, 40);
	    	var selectedPic = thumbnails[selectedPictureIndex];
            // BackToFront sorting is what makes the per-sprite layer depths below decide overlap
            // order.
            thumbnailSpriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            foreach (var pic in thumbnails)
            {
                if (pic.Visible)
                {
                    // Calculate the scale of the image based on the distance to the center and return a thumbnail size and color based on that
                    float distX = Math.Abs(ScreenManager.ScreenCenter.X - pic.CurrentPosition.X);
                    // Size shrinks by half the horizontal distance from center: 200 px away gives
                    // 300x300, and anything 720 px or more away is clamped to 40x40.
                    var finalThumbnailSize = Vector2.Max(thumbnailSize - (new Vector2(distX) / 2), minThumbnailSize);
                    
                	var screenSpaceBounds = Utility.RectangleFromVectors(pic.CurrentPosition, finalThumbnailSize);
                    		
                	// Layer depth grows with distance from center, so under BackToFront sorting
                	// the centered picture draws on top of its neighbours.
                	float scaleFromCenter = distX / ScreenManager.ScreenCenter.X;
                	
                	bool lockPicture = pic.FullVersionOnly && Guide.IsTrialMode;
                	// TransitionAlpha is applied to both tints so the carousel fades with the
                	// screen transition.
                	var color = new Color(lockPicture ? lockedThumbnailColor : Color.White, TransitionAlpha);

                    thumbnailSpriteBatch.Draw(
                        pic.Picture.Texture,
                        screenSpaceBounds, 
                        null, 
                        color, 
                        0, 
                        pic.Center, 
                        SpriteEffects.None, 
                        (lockPicture ? Math.Min(1, scaleFromCenter + .0001f) : scaleFromCenter));
                
                    if(lockPicture)
                    {
                        thumbnailSpriteBatch.Draw(
                            lockTexture,
                            pic.CurrentPosition, 
                            null, 
                            color, 
                            0, 
                            lockTextureCenter, 
                            finalThumbnailSize.X / thumbnailSize.X, 
                            SpriteEffects.None, 
                            scaleFromCenter);
                    }
                    else if(pic == selectedPic)
                    {
                        // Only unlocked selected pictures show a percentage; a locked selected
                        // picture shows the lock instead.
                        thumbnailSpriteBatch.DrawStringCentered(
                            ScreenManager.Font, 
                            pic.PercentCompleteString, 
                            pic.CurrentPosition + new Vector2(0, finalThumbnailSize.Y / 2 + 10),
                            color);
                    }
                }
            }
            thumbnailSpriteBatch.End();
	    }
	}
}
