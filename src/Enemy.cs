/*
 * An enemy patrols a platform, pauses at walls and ledges, and turns around when each pause ends.
 * It also reacts to panties that are passed to NotifyOfAPanty. A stationary, grounded panty in
 * front of the enemy becomes its target; Update then speeds the enemy up, and once the enemy is
 * close, starts a pause whose length comes from the panty. Update and Draw share State,
 * TargetedPanty and waitTime: Draw shows idle, searching or Kora animations while the enemy is
 * paused or play has stopped, and the walk animation otherwise. Restart restores the position and
 * facing recorded by the constructor.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Platformer
{
    /// <summary>
    /// What an enemy is currently doing.
    /// </summary>
    public enum EnemyState
    {
        LookingForPlayer,
        LookingForPanty,
        /// <summary>
        /// Once set by Kora(), this state is kept by Update and NotifyOfAPanty; in the code shown,
        /// only Restart sets another state.
        /// </summary>
        Kora
    }

    /// <summary>
    /// A monster who is impeding the progress of our fearless adventurer.
    /// </summary>
    class Enemy
    {
        // Enviro
        private Level level;
        public Level Level
        {
            get { return level; }
        }

        public EnemyState State;

        public Glow Glow;

        /// <summary>
        ///  KORA!
        /// </summary>
        private Sprite KoraSprite;
        /// <summary>
        /// Horizontal shake offset recomputed in every Draw; the Kora bubble sits at
        /// koraBasePosition plus this amount.
        /// </summary>
        private Single koraBounce;
        private Vector2 koraBasePosition;

        private Sprite WhatSprite;
        /// <summary>
        /// Milliseconds counted down in Update; above 250 the question mark is held solid, and each
        /// time the timer drops below zero it resets to 250 and visibility toggles.
        /// </summary>
        private Double whatSpriteBlinkTimer;

        /// <summary>
        /// Set only by NotifyOfAPanty and cleared by Update as soon as a pause is running, so the
        /// target lasts until the enemy reaches it or stops at an edge.
        /// </summary>
        public Panty TargetedPanty;
        private Texture2D debugRectTexture;

        // Position in world space of the bottom center of this enemy.
        private Vector2 position;

        public Vector2 Position
        {
            get { return position; }
        }

        private Vector2 initialPosition;

        // The rectangle bounding this enemy in world space.
        private Rectangle localBounds;
        /// <summary>
        /// Position is the bottom center and sprite.Origin is the frame's bottom center, so
        /// subtracting it gives the frame's top-left corner, to which the localBounds offset is
        /// added.
        /// </summary>
        public Rectangle BoundingRectangle
        {
            get
            {
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                return new Rectangle(left, top, localBounds.Width, localBounds.Height);
            }
        }

        /// <summary>
        /// Same body rectangle stretched to longueurDeSight body widths toward the facing side; any
        /// other direction value gives an empty rectangle.
        /// </summary>
        public Rectangle SightRect
        {
            get
            {
                int left = (int)Math.Round(Position.X - sprite.Origin.X) + localBounds.X;
                int top = (int)Math.Round(Position.Y - sprite.Origin.Y) + localBounds.Y;

                switch (direction)
                {
                    case FaceDirection.Left:
                        // Example: a body 20 wide gives a sight 80 wide starting 60 left of the
                        // body, so it ends at the body's right edge.
                        return new Rectangle((int)(left - (localBounds.Width * (longueurDeSight - 1))), top, (int)(localBounds.Width * longueurDeSight), localBounds.Height);
                    case FaceDirection.Right:
                        return new Rectangle(left, top, (int)(localBounds.Width * longueurDeSight), localBounds.Height);
                }
                return new Rectangle();
            }
        }

        // Animations
        private Animation walkAnimation;
        private Animation idleAnimation;
        private Animation koraAnimation;
        private Animation lookForPantyAnimation;
        private AnimationPlayer sprite;

        private SoundEffect pantySound;

        public Enemy(Level level, Vector2 position, String spriteSet):this(level,position,spriteSet, FaceDirection.Left)
        {
          
        }

        private FaceDirection direction = FaceDirection.Left;
        private const float longueurDeSight = 4;
        private float MoveSpeed = 64.0f;

        private FaceDirection initialDirection;

        private const float MaxWaitTime = 0.5f;

        /// <summary>
        /// Seconds left in the current pause; while positive the enemy does not move, and when it
        /// runs out the enemy turns around.
        /// </summary>
        public float waitTime;

        /// <summary>
        /// About 21.3 units per second; Update triples it for Oyaji and multiplies it by 6 while a
        /// panty is targeted, giving 128, or 384 for Oyaji.
        /// </summary>
        private const float BaseMoveSpeed = 64f / 3f;
        private const float PantyTargetingMoveSpeed = BaseMoveSpeed * 6;

        public EnemyType Type;

        public Enemy(Level level, Vector2 position, String spriteSet, FaceDirection _faceDir)
        {

            this.level = level;
            this.position = position;
            // initialPosition and initialDirection are what Restart returns to.
            initialPosition = position;
            direction = _faceDir;
            initialDirection = direction;


            // Any sprite set other than Oyaji becomes Granny. Type must be set before LoadContent,
            // because the Glow chosen there depends on it.
            switch (spriteSet)
            {
                case "Oyaji":
                    Type = EnemyType.Oyaji;
                    break;

                case "Granny":
                default:
                    Type = EnemyType.Granny;
                    break;
            }
            LoadContent(spriteSet);





        }


        /// <summary>
        /// Loads a particular enemy sprite sheet and sounds.
        /// </summary>
        public void LoadContent(string spriteSet)
        {
            pantySound = Level.Content.Load<SoundEffect>("Sounds/Alert");

            // Load animated textures.
            spriteSet = "Sprites/" + spriteSet + "/";
            walkAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Walk"), 0.1f, true);
            idleAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Stop"), 0.15f, true);
            koraAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "Kora"), 0.05f, true);
            lookForPantyAnimation = new Animation(Level.Content.Load<Texture2D>(spriteSet + "LookForPanty"), 0.15f, true);

            // Calculate bounds within texture size.
            int width = (int)(idleAnimation.FrameWidth * 0.35);
            // Collision box: 35% of the frame width, centered, and 70% of the frame width tall,
            // resting on the frame bottom. Example: a 64×64 frame gives width 22, left 21, height
            // 44, top 20.
            int left = (idleAnimation.FrameWidth - width) / 2;
            int height = (int)(idleAnimation.FrameWidth * 0.7);
            int top = idleAnimation.FrameHeight - height;
            localBounds = new Rectangle(left, top, width, height);
            // Starting the idle animation gives the AnimationPlayer an animation, which
            // BoundingRectangle and SightRect need for sprite.Origin.
            sprite.PlayAnimation(idleAnimation);

            KoraSprite = new Sprite();
            KoraSprite.Texture = level.Content.Load<Texture2D>("Sprites\\Kora");

            WhatSprite = new Sprite();
            WhatSprite.Texture = level.Content.Load<Texture2D>("Sprites\\Question");

            switch (Type)
            {
                case EnemyType.Granny:

                    // The Granny cone has separate offsets for each facing and a pivot at (0, 72),
                    // and it gets this enemy as Owner so it can rotate toward TargetedPanty; the
                    // Oyaji glow uses one offset for both facings and has no Owner.
                    Glow = new Glow(level, "Sprites\\Cone", new Vector2(-202 , -105 ), new Vector2(20, -105), new Vector2(0, 72));
                    Glow.Owner = this;
                    break;
                case EnemyType.Oyaji:
                    Glow = new Glow(level, "Sprites\\Glow", new Vector2(-65 , -80));
                    break;
            }

            debugRectTexture = Level.Content.Load<Texture2D>("pixel");





        }

        /// <summary>
        /// Paces back and forth along a platform, waiting at either end.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float elapsed = (float)(gameTime.ElapsedGameTime.TotalSeconds);

            // centerX is the body's leading edge: half the body width (integer division) moved
            // toward the facing side. checkX subtracts direction and the collision test adds it
            // back, so the tested column is the tile containing that edge.
            float centerX = Position.X + localBounds.Width / 2 * (int)direction;
            int checkX = (int)Math.Floor(centerX / Tile.Width) - (int)direction;

            // checkY is the tile row containing the feet; the test below looks for a missing floor
            // in that row and a wall in the row above it.
            int checkY = (int)Math.Floor(Position.Y / Tile.Height);

            //Pompeur "Maniaque"
            if (TargetedPanty != null)
            {
                MoveSpeed = PantyTargetingMoveSpeed;
                if (Type == EnemyType.Oyaji)
                    MoveSpeed *= 3;

                //Ca c'est pour que les panties laissent moins de temps à rattraper
                float dist = Vector2.Distance(TargetedPanty.Position, Position);
                float acceptableDiff = 35;
                // Within 35 units of the panty, a pause of the panty's WaitingTime divided by 1000
                // begins, a third of that for Oyaji. The block below clears the target in the same
                // frame.
                if (dist <= acceptableDiff)
                {
                    waitTime = TargetedPanty.WaitingTime / 1000f;
                    if (Type == EnemyType.Oyaji)
                        waitTime /= 3;
                }
            }
            else
            {
                switch (Type)
                {
                    case EnemyType.Granny:
                        MoveSpeed = BaseMoveSpeed;
                        break;
                    case EnemyType.Oyaji:
                        MoveSpeed = BaseMoveSpeed * 3;
                        break;
                }
            }

            // The countdown is clamped at zero. When it ends, the state returns to
            // LookingForPlayer unless it is Kora, and negating direction's integer value turns the
            // enemy around.
            if (waitTime > 0f)
            {
                TargetedPanty = null;
                waitTime = Math.Max(0f, (Single)(waitTime - gameTime.ElapsedGameTime.TotalSeconds));
                if (waitTime <= 0f)
                {
                    if (State != EnemyState.Kora)
                        State = EnemyState.LookingForPlayer;
                    direction = (FaceDirection)(-(int)direction);
                }
            }
            //Bloc ou Sol -> stop
            else if (Level.GetCollision(checkX + (int)direction, checkY - 1) == TileCollision.Impassable ||
                Level.GetCollision(checkX + (int)direction, checkY) == TileCollision.Passable)
            {
                // A wall ahead or a gap ahead starts a 0.5 second pause, which ends with a turn.
                // In Kora state no pause is set, so the enemy stays at the edge and does not turn.
                switch (State)
                {
                    //On va tout droit devant
                    case EnemyState.LookingForPlayer:
                    case EnemyState.LookingForPanty:
                        waitTime = MaxWaitTime;
                        break;
                }

            }
            else
            {
                //On s'approche!
                Vector2 velocity = new Vector2((int)direction * MoveSpeed * elapsed, 0.0f);

                position += velocity;
            }

            // The question mark sits 63 above the feet and moves 30 left when the enemy faces
            // left.
            Vector2 whatSpriteOffset = new Vector2(0, -63);
            if (direction == FaceDirection.Left)
            {
                whatSpriteOffset.X = -30;
            }
            WhatSprite.Position = position + whatSpriteOffset;
            // After NotifyOfAPanty sets 2000 ms, the mark stays solid until the timer falls to 250
            // and then toggles every 250 ms; for Oyaji the timer starts at about 667, so the solid
            // phase is shorter.
            whatSpriteBlinkTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
            if (whatSpriteBlinkTimer < 0)
            {
                whatSpriteBlinkTimer = 250;
                WhatSprite.Color = WhatSprite.Color == Color.Transparent ? Color.White : Color.Transparent;
            }
            else if (whatSpriteBlinkTimer > 250)
                WhatSprite.Color = Color.White;

            // The Glow follows the updated position and facing; for the Granny cone this also aims
            // it at TargetedPanty.
            Glow.Update(gameTime, position, direction);
        }

        public void NotifyOfAPanty(Panty _panty)
        {
            // Ignored while a target is held, and unless the panty is standing still on the
            // ground. The blink timer is reset before the facing check, so a panty behind the
            // enemy still resets it.
            if (TargetedPanty == null && _panty.Velocity.X == 0 && _panty.IsOnGround)
            {
                whatSpriteBlinkTimer = 2000;
                if (Type == EnemyType.Oyaji)
                    whatSpriteBlinkTimer /= 3;

                //Panty is behind the enemy.
                if (_panty.Position.X < position.X && direction == FaceDirection.Right)
                    return;
                // A panty at the same X counts as being in front.
                if (_panty.Position.X > position.X && direction == FaceDirection.Left)
                    return;

                TargetedPanty = _panty;
                // The alert plays only on the first discovery by any enemy, because WasDiscovered
                // is set just below.
                if (!TargetedPanty.WasDiscovered)
                    pantySound.Play();

                TargetedPanty.WasDiscovered = true;
                if (State != EnemyState.Kora)
                    State = EnemyState.LookingForPanty;
            }
        }

        public void Kora()
        {
            State = EnemyState.Kora;
        }

        /// <summary>
        /// Clears the target, the pause and the Kora state; the blink timer keeps its value, and
        /// the Glow catches up on the next Update.
        /// </summary>
        public void Restart()
        {
            position = initialPosition;
            State = EnemyState.LookingForPlayer;
            TargetedPanty = null;
            waitTime = 0f;
            MoveSpeed = BaseMoveSpeed;
            sprite.PlayAnimation(idleAnimation);

            direction = initialDirection;

        }

        /// <summary>
        /// Draws the animated enemy.
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            double time = gameTime.TotalGameTime.TotalSeconds;
            double bounceRate = 32;
            double offset = Position.X * -0.75f;

            // Horizontal shake of 5% of the bubble texture height at 32 radians per second, about
            // 5 cycles a second. The phase depends on X, so enemies in different places do not
            // shake together. Example: a 40-pixel-high texture shakes 2 pixels each way.
            koraBounce = (float)Math.Sin(time * bounceRate + offset) * 0.05f * KoraSprite.Texture.Height;
            Vector2 modifier = new Vector2(-45, -75);
            if (direction == FaceDirection.Right)
            {
                modifier.X = 25;
            }
            koraBasePosition = position + modifier;
            KoraSprite.Position = koraBasePosition + new Vector2(koraBounce, 0);

            // drawKora is set only while the enemy is stopped in Kora state. Stopped means the
            // player is dead, the exit is reached, time has run out, or a pause is running.
            bool drawKora = false;
            // On affiche autre chose que le mec qui marche si c'est le cas
            // Alive,Palier atteint, Plus de temps
            if (!Level.Player.IsAlive || Level.ReachedExit || Level.TimeRemaining == TimeSpan.Zero || waitTime > 0)
            {
                // PlayAnimation leaves an animation running if it is already playing, so calling
                // it every frame does not restart it.
                switch (State)
                {
                    case EnemyState.LookingForPlayer:
                        sprite.PlayAnimation(idleAnimation);
                        break;
                    case EnemyState.LookingForPanty:
                        // The question mark is drawn only while the enemy is stopped in
                        // LookingForPanty; its visibility comes from Update's blink timer.
                        WhatSprite.Draw(spriteBatch);
                        sprite.PlayAnimation(lookForPantyAnimation);
                        break;
                    case EnemyState.Kora:
                        drawKora = true;
                        sprite.PlayAnimation(koraAnimation);
                       
                        break;
                }
            }
            else
            {
                // A moving Kora enemy keeps the Kora animation but shows no bubble.
                if (State == EnemyState.Kora)
                {
                    sprite.PlayAnimation(koraAnimation);
                }
                else
                {
                    sprite.PlayAnimation(walkAnimation);
                }
            }

            // Draw facing the way the enemy is moving.
            SpriteEffects flip = direction > 0 ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
            // The frame is mirrored when direction's integer value is positive.
            sprite.Draw(gameTime, spriteBatch, Position, flip);

            // The bubble is drawn after the body.
            if (drawKora)
            {
                KoraSprite.Draw(spriteBatch);
            }

        }
    }
}
