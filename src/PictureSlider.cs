/*
 * Models a sliding-tile puzzle over one texture. The picture is cut into a grid of PicturePiece
 * objects, one cell is emptied, and pieces slide into the empty cell until all are back in place.
 * Load sets Beginning, and ShowMissingPiece empties the top-left cell. Shuffle then makes random
 * legal slides and sets Started, and Update sets Finished once the last moved piece stops with
 * every piece in place. MovePiece, Shuffle, HandleInput and Update share pieceGrid, blankSpot and
 * lastPieceMoved. Load must run before Update or Draw, which loop over pieceGrid.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Chopin;

namespace PictureSlider
{
	class PictureSlider
	{
        /// <summary>
        /// Unit steps in grid coordinates, where X is a column and Y a row, with Y growing
        /// downward.
        /// </summary>
        public static class Directions
        {
            public static readonly Vector2 Up = new Vector2(0, -1);
            public static readonly Vector2 Down = new Vector2(0, 1);
            public static readonly Vector2 Right = new Vector2(1, 0);
            public static readonly Vector2 Left = new Vector2(-1, 0);
        };

        public enum SliderState
        {
            Beginning,
            ShowMissingPiece,
            Started,
            Finished,
            /// <summary>
            /// Spread and UnSpread are set only by SpreadPieces and UnSpreadPieces; HandleInput
            /// moves nothing in either.
            /// </summary>
            Spread,
            UnSpread
        };

        Random randNum = new Random();

        Texture2D picture;

        Vector2 sizeOfEachPiece;
        /// <summary>
        /// Half the texture size in whole pixels, used as the origin when the full picture is drawn
        /// and scaled.
        /// </summary>
        Vector2 halfSize;

        readonly Vector2 numPieces;

        readonly Vector2 drawOrigin;

        /// <summary>
        /// Indexed [column, row]; the blank cell holds null from ShowMissingPiece until the puzzle
        /// is solved.
        /// </summary>
        PicturePiece[,] pieceGrid;
        Vector2 blankSpot;
        /// <summary>
        /// The top-left piece taken out by ShowMissingPiece, put back into the blank once solved.
        /// </summary>
        PicturePiece missingPiece;
        /// <summary>
        /// Set by MovePiece; Update checks for a solve only after this piece stops moving.
        /// </summary>
        PicturePiece lastPieceMoved;
        /// <summary>
        /// Set when the controller gives no move and cleared after each move, so a held direction
        /// makes one move and must be released before the next.
        /// </summary>
        bool readyForInput = false;
        /// <summary>
        /// Drives the one-second pulse drawn after finishing.
        /// </summary>
        float secondsSinceFinished = 0f;

        public int MoveCount { get; private set; }
        public SliderState State { get; private set; }

        public bool AnyPiecesMoving
        {
            get
            {
                foreach (PicturePiece piece in pieceGrid)
                {
                    if (piece != null)
                    {
                        if (piece.Moving)
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True when every non-null piece reports CloseToCorrectPosition; HandleInput takes a new
        /// move only then.
        /// </summary>
        public bool PiecesAlmostInPosition
        {
            get
            {
                foreach (PicturePiece piece in pieceGrid)
                {
                    if (piece != null)
                    {
                        if (!piece.CloseToCorrectPosition)
                            return false;
                    }
                }
                return true;
            }
        }

        public Vector2 DrawOrigin
        {
            get { return drawOrigin; }
        }

        EventingComponent eventingComponent;

        public PictureSlider(Vector2 drawOrigin, Vector2 numPieces, EventingComponent eventingComponent)
        {
            this.numPieces = numPieces;
            this.drawOrigin = drawOrigin;

            this.eventingComponent = eventingComponent;
        }

        public void Load(Texture2D pictureTexture)
        {
			picture = pictureTexture;
			// Float division, so a 600 by 450 texture on a 3 by 3 grid gives pieces of 200 by 150.
			sizeOfEachPiece = new Vector2(picture.Width / numPieces.X, picture.Height / numPieces.Y);
            // Integer halving, so a 601-pixel-wide texture gives 300.
            halfSize = new Vector2(picture.Width / 2, picture.Height / 2);

            GeneratePieces();

            State = SliderState.Beginning;
        }

        public void Update(float secondsElapsed)
        {
            foreach (PicturePiece piece in pieceGrid)
            {
                if (piece != null)
                    piece.Update(secondsElapsed);
            }

            // After finishing, only the pulse timer runs. Before that, a solve is checked each
            // frame once the last moved piece has come to rest, so the finish waits for its slide
            // to end.
            if (State == SliderState.Finished)
                secondsSinceFinished += secondsElapsed;
            else if (lastPieceMoved != null && !lastPieceMoved.Moving)
            {
                if (IsPuzzleSolved())
                {
                    // put back in missing piece
                    pieceGrid[(int)blankSpot.X, (int)blankSpot.Y] = missingPiece;
                    State = SliderState.Finished;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch, float alpha)
        {
            if (State == SliderState.Beginning
                || State == SliderState.Finished)
            {
                float scale;
                // During the first second after finishing, scale is 1 plus |sin(3t)|/6. For
                // example, t = 0.5 gives about 1.166, and the peak is near 1.167.
                if (State == SliderState.Finished && secondsSinceFinished < 1f)
                {
                    scale = 1f + (float)Math.Abs((Math.Sin(secondsSinceFinished * 3) / 6f));
                }
                else
                {
                    scale = 1f;
                }

                // Drawn at drawOrigin plus halfSize with halfSize as origin, so at scale 1 the
                // top-left sits at drawOrigin and any scaling stays centred.
                spriteBatch.Draw(picture, drawOrigin + halfSize, null, new Color(Color.White, alpha), 0, halfSize, scale, SpriteEffects.None, 0);
            }
            else
            {
                // In other states each piece draws its own part of the texture, and the null blank
                // cell is skipped.
                foreach (PicturePiece piece in pieceGrid)
                {
                    if (piece != null)
                        piece.Draw(spriteBatch, picture, alpha);
                }
            }
        }

        public void HandleInput(PictureSliderController controller)
        {
            // The move is read in every state but acted on only in Started.
            Vector2? move = controller.GetMove();
            
            if (State == SliderState.Started)
            {
                if (move != null)
                {
                    if (readyForInput)
                    {
                        if (PiecesAlmostInPosition)
                        {
                            // The piece next to the blank in the move's direction slides into the
                            // blank. With the blank at (1,1) and a move of Directions.Up, the
                            // piece at (1,0) moves down to (1,1).
                            Vector2 pieceCoordToMove = move.Value + blankSpot;
                            PicturePiece pieceToMove = GetPieceOnBoard(pieceCoordToMove);
                            // Null means off the board or no piece, so the move is dropped and
                            // readyForInput stays set.
                            if (pieceToMove != null)
                            {
                                MovePiece(pieceToMove, pieceCoordToMove);
                                eventingComponent.TriggerEvent(Events.PuzzlePieceMoved);

                                readyForInput = false;
                            }
                        }
                    }
                }
                else
                {
                    readyForInput = true;
                }
            }
        }

        public void Shuffle()
        {
            // This local hides the field, so it only stops a pick within this loop from undoing
            // the previous slide; MovePiece still sets the field.
            PicturePiece lastPieceMoved = null;

            // shuffle a large number of times
            // each succeding time moves one block in a random direction

            for (int i = 0; i < 1000; i++)
            {
                PicturePiece randomPiece = null;
                Vector2 pieceCoordToMove;

                // Each pick names the neighbour of the blank to slide in. Picks off the board or
                // undoing the previous slide are skipped, so at most 1000 slides happen. Each
                // slide is a legal move, so the result stays solvable.
                switch (randNum.Next(4))
                {
                    case 0: // up
                        pieceCoordToMove = blankSpot + Directions.Down;
                        break;
                    case 1: // down  
                        pieceCoordToMove = blankSpot + Directions.Up;
                        break;
                    case 2: // left  
                        pieceCoordToMove = blankSpot + Directions.Left;
                        break;
                    case 3: // right  
                        pieceCoordToMove = blankSpot + Directions.Right;
                        break;

                    default:
                        throw new InvalidOperationException("default switch case reached.");
                }

                randomPiece = GetPieceOnBoard(pieceCoordToMove);
                if (randomPiece != null && randomPiece != lastPieceMoved)
                {
                    MovePiece(randomPiece, pieceCoordToMove);
                    lastPieceMoved = randomPiece;
                }
            }
            eventingComponent.TriggerEvent(Events.PuzzleShuffled);

            // MovePiece counted the shuffle slides, so the count is reset before the player
            // starts.
            MoveCount = 0;
            State = SliderState.Started;
        }

        public void ShowMissingPiece()
        {
            // The top-left cell is always the one emptied.
            blankSpot = Vector2.Zero;

            missingPiece = pieceGrid[(int)blankSpot.X, (int)blankSpot.Y];
            pieceGrid[(int)blankSpot.X, (int)blankSpot.Y] = null;

            State = SliderState.ShowMissingPiece;
        }

        public void SpreadPieces()
        {
            State = SliderState.Spread;
        
            // Moves the spread grid up and left by half of GAP_SIZE for each piece, e.g. 15
            // pixels each way for 3 by 3, so the spread grid stays centred.
            Vector2 spreadDrawOrigin = drawOrigin - ((PicturePiece.GAP_SIZE * numPieces) / 2);

            foreach (PicturePiece piece in pieceGrid)
            {
                if (piece != null)
                {
                    // Each piece gets the shifted origin and its Spread flag.
                    piece.DrawOrigin = spreadDrawOrigin;
                    piece.Spread = true;
                }
            }
        }

        public void UnSpreadPieces()
        {
            State = SliderState.UnSpread;

            foreach (PicturePiece piece in pieceGrid)
            {
                if (piece != null)
                {
                    // Restores the normal origin; State becomes UnSpread, not Started.
                    piece.DrawOrigin = drawOrigin;
                    piece.Spread = false;
                }
            }
        }


		void GeneratePieces()
		{
			// Sized [columns, rows] from numPieces, truncated to int.
			pieceGrid = new PicturePiece[(int)numPieces.X, (int)numPieces.Y];
			for (int r = 0; r < (int)(numPieces.Y); r++)
			{
				for (int c = 0; c < (int)(numPieces.X); c++)
				{
					// Each piece gets its home cell (c, r), its size and the shared origin.
					PicturePiece piece = new PicturePiece(
						new Vector2(c, r),
						sizeOfEachPiece, 
                        drawOrigin);

					pieceGrid[c, r] = piece;
				}
			}
		}

        void MovePiece(PicturePiece pieceToMove, Vector2 pieceCoordToMove)
        {
            if (pieceToMove == null)
                throw new ArgumentNullException("pieceToMove");

            // move pieceToMove to blank spot
            pieceGrid[(int)blankSpot.X, (int)blankSpot.Y] = pieceToMove;
            // no longer has a piece in this spot
            pieceGrid[(int)pieceCoordToMove.X, (int)pieceCoordToMove.Y] = null;

            // set new draw coordinates
            pieceToMove.DrawCoord = blankSpot;

            // The cell the piece left becomes the blank.
            blankSpot = pieceCoordToMove;

            // Counts every slide, including those made by Shuffle.
            MoveCount++;

            lastPieceMoved = pieceToMove;
        }

        PicturePiece GetPieceOnBoard(Vector2 pieceCoordToMove)
        {
			PicturePiece pieceToMove = null;

			// Any cell off the grid yields null, as does the blank cell itself, and callers treat
			// both as no piece to move.
			if (pieceCoordToMove.X >= 0 && pieceCoordToMove.Y >= 0 &&
					pieceCoordToMove.X < numPieces.X && pieceCoordToMove.Y < numPieces.Y)
			{
				pieceToMove = pieceGrid[(int)(pieceCoordToMove.X), (int)(pieceCoordToMove.Y)];
			}

            return pieceToMove;
        }

        bool IsPuzzleSolved()
        {
            bool isPuzzleSolved = true;

            // Stops at the first misplaced piece; the blank cell is skipped, so the missing piece
            // is not checked.
            foreach (PicturePiece piece in pieceGrid)
            {
                if (piece != null)
                {
                    if (!piece.InCorrectPosition)
                    {
                        isPuzzleSolved = false;
                        break;
                    }
                }
            }
            return isPuzzleSolved;
        }
	}
}
