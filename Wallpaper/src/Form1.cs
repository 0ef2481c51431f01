/*
 * Animates a small flock of square sheep painted directly onto the window whose handle
 * GetWallpaperHWND returns. On load, the borderless form hides itself and computes a DPI factor.
 * It then stretches the wallpaper window to the scaled virtual screen and creates ten Sheep. A 50
 * ms timer, set up in InitializeComponent, repaints the scene on each tick: it clears the
 * wallpaper, gives rested sheep new random targets, makes sheep near the cursor run, and calls
 * Move then Draw on each sheep. The form and Sheep share state through the sheep's public flags
 * (onTarget, isSleeping, sleepTime, isRunning), which both sides read and write between ticks.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Timers;

namespace Wallpaper
{
    public partial class Form1 : Form
    {
        // Structure contain information about the placement of a window on the screen.
        public struct RECT
        {
            /// <summary>
            /// Four ints in this order match the Win32 RECT that GetWindowRect fills; Right and
            /// Bottom are edge coordinates, not sizes.
            /// </summary>
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        // VERTRES = 10 - Logical vertical height of the screen
        // DESKTOPVERTRES = 117 - Physical vertical height of the screen
        public enum DeviceCap
        {
            VERTRES = 10,
            DESKTOPVERTRES = 117
        }

        // Get the hwnd of the Wallpaper from my C++ DLL
        [DllImport("WallpaperDLL.dll")]
        public static extern IntPtr GetWallpaperHWND();

        // Set a window(hWndChild) as the child of another window(hWindParent)
        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("User32.dll")]
        public static extern IntPtr GetDC(IntPtr hwnd);

        [DllImport("User32.dll")]
        public static extern void ReleaseDC(IntPtr hwnd, IntPtr dc);

        // Change the position and size of a window
        [DllImport("User32.dll")]
        static extern bool MoveWindow(IntPtr handle, int x, int y, int width, int height, bool redraw);

        // Put the window coordinates and sizes in the structure
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetWindowRect(IntPtr hwnd, out RECT lpRect);

        // Send a message to a window
        [DllImport("User32.dll")]
        public static extern Int64 SendMessage(IntPtr hWnd, UInt32 msg, IntPtr wParam, IntPtr lParam);
        private const int WmPaint = 15;

        // Get scale factor (physical / logical screen height)
        [DllImport("gdi32.dll")]
        static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
        /// <summary>
        /// Static and set once in Form1_Load; converts logical sizes and cursor coordinates into
        /// wallpaper pixels.
        /// </summary>
        static float factor;
        /// <summary>
        /// Reads both heights from the desktop device context and divides them, e.g. 2160 / 1440 =
        /// 1.5 at 150% scaling, or 1.0 when both are equal; the float cast prevents integer
        /// division, which would give 1.
        /// </summary>
        private float getScalingFactor()
        {
            Graphics g = Graphics.FromHwnd(IntPtr.Zero);
            IntPtr desktop = g.GetHdc();
            int LogicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.VERTRES);
            int PhysicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.DESKTOPVERTRES);
            // The HDC must be released before the Graphics is disposed, because GetHdc locks the
            // Graphics until ReleaseHdc.
            g.ReleaseHdc(desktop);
            g.Dispose();
            return (float)PhysicalScreenHeight / LogicalScreenHeight;
        }

        // Objects for animation
        Sheep[] sheeps = new Sheep[10];
        /// <summary>
        /// Kept as a field so the next tick and FormClosing can dispose the Graphics made by the
        /// previous tick.
        /// </summary>
        Graphics g;
        /// <summary>
        /// Incremented before every new Random so that successive targets differ; two Randoms built
        /// from the same seed yield the same numbers.
        /// </summary>
        int seed;
        string tester;
        public Form1()
        {
            InitializeComponent();
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            // Moves the form to (-10, -10) with zero size, so only the wallpaper drawing is
            // visible.
            MoveWindow(this.Handle, -10, -10, 0, 0, false);
            this.DoubleBuffered = true;
            // factor has to be set before the MoveWindow call below scales the screen size with
            // it.
            factor = getScalingFactor();

            //get resolution
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // VirtualScreen spans all monitors in logical units; e.g. 2560×1440 with factor 1.5
            // becomes 3840×2160 in the MoveWindow call.
            int w = SystemInformation.VirtualScreen.Width;
            int h = SystemInformation.VirtualScreen.Height;

            // The command sets the window(Wallpaper) to the size set in the coordinate parameter.
            MoveWindow(GetWallpaperHWND(), 0, 0, (int)(w * factor), (int)(h * factor), true);

            // Object instance
            for (int i = 0; i < sheeps.Length; i++)
            {
                // Passing the index as the seed gives each sheep distinct but repeatable size,
                // speed and points; the constructor reads the wallpaper rectangle, so the resize
                // above must happen first.
                sheeps[i] = new Sheep(i);

            }

        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Get wallpaper size
            RECT wallpaperRect;
            // Width is Right - Left + 1, e.g. 0 and 3840 give 3841; Random.Next excludes its upper
            // bound, so targets fall in 0..3840.
            GetWindowRect(GetWallpaperHWND(), out wallpaperRect);
            Rectangle window = new Rectangle();
            window.X = wallpaperRect.Left;
            window.Y = wallpaperRect.Top;
            window.Width = wallpaperRect.Right - wallpaperRect.Left + 1;
            window.Height = wallpaperRect.Bottom - wallpaperRect.Top + 1;

            // Get Screen; the previous tick's Graphics is released first
            g?.Dispose();
            // Each tick builds a new Graphics from the current wallpaper handle, uses it for that
            // frame and keeps it in g.
            g = Graphics.FromHwnd(GetWallpaperHWND());
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighSpeed;
            SolidBrush textColor = new SolidBrush(Color.FromArgb(100, 100, 100));

            //background
            g.Clear(Color.FromArgb(84, 130, 57));

            // Animation
            for (int i = 0; i < sheeps.Length; i++)
            {
                // Move clears isSleeping once its 200-tick count reaches 0 while onTarget stays
                // true, so this fires only after a full rest.
                if (sheeps[i].onTarget && sheeps[i].isSleeping == false)
                {
                    // Sheep has reached its target and finished sleeping => new target
                    seed++;
                    Random r = new Random(seed);
                    sheeps[i].setTarget(new Point(r.Next(0, window.Width), r.Next(0, window.Height)));

                }


                // Mouse position scaled to the wallpaper
                int checkX = (int)(Cursor.Position.X * factor);
                int checkY = (int)(Cursor.Position.Y * factor);

                // The test area is a 200×200 box centered on the sheep; the inequalities are
                // strict, so a cursor exactly 100 pixels away does not count.
                if (sheeps[i].origin.X - 100 < checkX && sheeps[i].origin.X + 100 > checkX &&
                    sheeps[i].origin.Y - 100 < checkY && sheeps[i].origin.Y + 100 > checkY)
                {
                    // New animation
                    sheeps[i].isSleeping = false;
                    // Resetting sleepTime to 0 lets Move take steps again, since stepping requires
                    // sleepTime == 0.
                    sheeps[i].sleepTime = 0;
                    sheeps[i].isRunning = true;
                    seed++;
                    // A new target is picked only when the sheep already sits on one; otherwise it
                    // runs toward its current target.
                    if (sheeps[i].isRunning && sheeps[i].onTarget == true)
                    {
                        Random r = new Random(seed);
                        sheeps[i].setTarget(new Point(r.Next(0, window.Width), r.Next(0, window.Height)));

                    }
                }

                // Move runs before Draw, so each frame shows the updated position.
                sheeps[i].Move();
                sheeps[i].Draw(g);


            }
            textColor.Dispose();



        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            g?.Dispose();
        }
    }
    /// <summary>
    /// A square sheep with a body at origin and an eye square ahead of it, advanced by the form
    /// once per tick.
    /// </summary>
    public class Sheep   
    {
        public int size = 100; 
        public Point origin;  // sheep position
        private Point EyePos;  // eye position
        public int speed;  
        public Point targetPoint; 
        public bool onTarget;  // Whether sheep reached its target point
        public bool isSleeping; // Whether sheep is sleeping
        public int sleepTime;  // Sleep time
        public bool isRunning;  // Whether sheep is running
        /// <summary>
        /// Holds the walking speed so it can be restored after a run sets speed to 10.
        /// </summary>
        private int _speed;  

        /// <summary>
        /// From the seed, size is 40–59 and speed is 2 or 3; targetPoint takes its numbers from the
        /// Random before origin does.
        /// </summary>
        public Sheep(int seed)
        {
            // Get wallpaper size
            Form1.RECT wallpaperRect;
            Form1.GetWindowRect(Form1.GetWallpaperHWND(), out wallpaperRect);
            Rectangle window = new Rectangle();
            window.X = wallpaperRect.Left;
            window.Y = wallpaperRect.Top;
            window.Width = wallpaperRect.Right - wallpaperRect.Left + 1;
            window.Height = wallpaperRect.Bottom - wallpaperRect.Top + 1;

            Random r = new Random(seed);
            size = r.Next(40, 60);
            speed = r.Next(2, 4);
            _speed = speed;
            targetPoint = new Point(r.Next(0, window.Width), r.Next(0, window.Height));
            origin = new Point(r.Next(0, window.Width), r.Next(0, window.Height));
        }
        public void Move()
        {
            if (isRunning == false)
            {
                // Atan2 gives the heading; cos and sin form a unit step. E.g. 30 right and 40 down
                // gives (0.6, 0.8), and at speed 3 the step is (1.8, 2.4), truncated by the int
                // cast after adding.
                double direction = Math.Atan2(targetPoint.Y - origin.Y,
                                      targetPoint.X - origin.X);
                double addY = Math.Sin(direction);
                double addX = Math.Cos(direction);

                if (onTarget == false && sleepTime == 0)
                {
                    // Slow speed => Walking
                    origin.X = (int)(origin.X + addX * speed);
                    origin.Y = (int)(origin.Y + addY * speed);
                    //EYE   
                    EyePos.X = (int)(origin.X + addX * (16 * size / 100) * speed * 1.5);
                    EyePos.Y = (int)(origin.Y + addY * (16 * size / 100) * speed * 1.5);
                }

                // The sheep counts as arrived when within 9 pixels on both axes.
                if (origin.X + 10 > targetPoint.X && origin.X - 10 < targetPoint.X &&
                    origin.Y + 10 > targetPoint.Y && origin.Y - 10 < targetPoint.Y)
                {
                    if (isSleeping == false)
                    {
                        // Enter sleep mode when reaching target coordinate
                        isSleeping = true;
                        // At the 50 ms timer interval, 200 ticks are about ten seconds of sleep.
                        sleepTime = 200;
                    }
                    else
                    {
                        // Sleep time count
                        sleepTime--;
                        if (sleepTime == 0)
                            isSleeping = false;
                    }
                    onTarget = true;

                }
                else
                    onTarget = false;

            }
            if (isRunning == true)
            {
                // Run speed
                speed = 10;


                double direction = Math.Atan2(targetPoint.Y - origin.Y,
                                     targetPoint.X - origin.X);
                double addY = Math.Sin(direction);
                double addX = Math.Cos(direction);

                if (onTarget == false && sleepTime == 0)
                {
                    //Fast speed => Run
                    origin.X = (int)(origin.X + addX * speed);
                    origin.Y = (int)(origin.Y + addY * speed);
                    //EYE   
                    EyePos.X = (int)(origin.X + addX * (16 * size / 100) * speed * .5);
                    EyePos.Y = (int)(origin.Y + addY * (16 * size / 100) * speed * .5);
                }

                if (origin.X + 10 > targetPoint.X && origin.X - 10 < targetPoint.X && origin.Y + 10 > targetPoint.Y && origin.Y - 10 < targetPoint.Y)
                {
                    // Arriving after a run starts no sleep: isSleeping is still false, so on the
                    // next tick the form gives the sheep a fresh target at once.
                    onTarget = true;
                    isRunning = false;
                    speed = _speed;
                }
                else
                    onTarget = false;

            }
        }
        /// <summary>
        /// Shifts origin by the offset, then puts the eye ahead of the new origin, e.g. x = 2 and
        /// size 50 put it 16 pixels further right.
        /// </summary>
        public void Move(int x, int y)
        {
            // Move by the given offset
            origin.X = (origin.X + x);
            origin.Y = (origin.Y + y);
            EyePos.X = (origin.X + x * (16 * size / 100));
            EyePos.Y = (origin.Y + y * (16 * size / 100));
        }
        /// <summary>
        /// Changes only the target; onTarget is updated on the next Move.
        /// </summary>
        public void setTarget(Point p)
        {
            targetPoint = p;
        }
        /// <summary>
        /// Draws a body of size×size centered on origin, a black square of half that size centered
        /// on the eye and a white pupil one eighth the size; e.g. size 48 gives 48, 24 and 6.
        /// </summary>
        public void Draw(Graphics g)
        {
            // Object draw => White square + Black square + White square
            SolidBrush whiteBrush = new SolidBrush(Color.FromArgb(255, 255, 255));
            SolidBrush blackBrush = new SolidBrush(Color.FromArgb(0, 0, 0));
            

            g.FillRectangle(whiteBrush, new Rectangle(origin.X - size / 2, origin.Y - size / 2, size, size));
            g.FillRectangle(blackBrush, new Rectangle(EyePos.X - size / 4, EyePos.Y - size / 4, size / 2, size / 2));
            g.FillRectangle(whiteBrush, new Rectangle(EyePos.X - size / 16, EyePos.Y - size / 16, size / 8, size / 8));
            whiteBrush.Dispose();
            blackBrush.Dispose();


        }

    }
}
