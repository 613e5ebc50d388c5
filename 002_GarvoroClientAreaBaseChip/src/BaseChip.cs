/*
 * Base class for the editor's chips. It holds each chip's images, size, screen position and hit
 * rectangle, its links to neighbouring chips (previous, next and end, plus not-executed
 * counterparts), the chip lists a container owns, and the settings dialog it opens. Subclasses set
 * their kind, size and images in their constructors and override Draw, DrawString and Clone. Base
 * Draw records the screen position and hit rectangle, blits the chip's prepared bitmap and then
 * draws the link mark through DrawLink. AlignmentArray and AlignmentNoArray clone every child of a
 * source chip and rewire the clones into a chain between this chip and its end chip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Garvoro.ClientArea.BaseChip
{
    /// <summary>
    /// Rogicのチップ用基本クラス
    /// </summary>
    public class BaseChip : ICloneable
    {
        /// <summary>
        /// 取得、設定
        /// 各サブチップがリモコンデフォルト属性を持っているかどうか
        /// </summary>
        public bool RemoconDefault
        {
            get
            {
                return mRemoconDefaultFalg;
            }
            set
            {
                mRemoconDefaultFalg = value;
            }
        }

        /// <summary>
        /// 取得
        /// 描画用Graphicsクラスを取得
        /// </summary>
        public Graphics BaseGraphic
        {
            // Graphics bound to the chip's own bitmap. Subclasses paint the chip face through it
            // before base Draw copies that bitmap to the screen.
            get
            {
                return mBaseGr;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 各設定ボタンを押したとき開くダイアログ
        /// </summary>
        public ChipsDialogue.BaseForm GetDialog
        {
            get
            {
                return mChipDlg;
            }
            set
            {
                mChipDlg = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 現チップの親チップ
        /// </summary>
        public BaseChip ParentChip
        {
            get
            {
                return mParentChip;
            }
            set
            {
                mParentChip = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 現チップの大元の親チップ
        /// </summary>
        public BaseChip OriginParentChip
        {
            get
            {
                return mOriginParentChip;
            }
            set
            {
                mOriginParentChip = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 接続元チップ
        /// </summary>
        public BaseChip PreChip
        {
            get
            {
                return mPreChip;
            }
            set
            {
                mPreChip = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 次のチップ
        /// </summary>
        public BaseChip NextChip
        {
            // Following chip in the executed chain. AlignmentArray sets it to the first cloned
            // child, or splices a single clone in front of its old value.
            get
            {
                return mNextChip;
            }
            set
            {
                mNextChip = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 実行しないチップ
        /// </summary>
        public BaseChip NoNextChip
        {
            // First chip of the not-executed chain. AlignmentNoArray replaces it with the first
            // clone it builds.
            get
            {
                return mNoNextChip;
            }
            set
            {
                mNoNextChip = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 終端チップ
        /// </summary>
        public BaseChip EndChip
        {
            // For a container, the chip that closes its body. NewFunction creates a NewFunctionEnd
            // for it, and AlignmentArray makes the last child point to it and sets its PreChip.
            get
            {
                return mEndChip;
            }
            set
            {
                mEndChip = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 実行しない場合の終端チップ
        /// </summary>
        public BaseChip NoEndChip
        {
            // AlignmentNoArray's counterpart of EndChip. It must be set before that method runs,
            // because its PreChip is always written there.
            get
            {
                return mNoEndChip;
            }
            set
            {
                mNoEndChip = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 実行用の配列
        /// </summary>
        public ArrayList FirstArray
        {
            // Returns the live list, not a copy. AlignmentArray reads it to clone children, and
            // end chips read their parent's list to find the last child.
            get
            {
                return mArray;
            }
            set
            {
                mArray = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 非実行用の配列
        /// </summary>
        public ArrayList SecondArray
        {
            get
            {
                return mNoArray;
            }
            set
            {
                mNoArray = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 現チップの当たり判定範囲
        /// </summary>
        public Rectangle GetRect
        {
            // Draw and SetPosition recompute this from mLocation and mSize. DrawLink reads it on
            // the chip passed in to place the link image.
            get
            {
                return mRect;
            }
            set
            {
                mRect = value;
            }
        }

        /// <summary>
        /// 取得
        /// このチップの大きさ
        /// </summary>
        public Size GetSize
        {
            get
            {
                return mSize;
            }
        }

        /// <summary>
        /// 取得、設定
        /// このチップの初期座標
        /// </summary>
        public Point Location
        {
            get
            {
                return mLocation;
            }
            // Setting the location alone leaves mRect where it was, so hit tests follow only after
            // SetPosition or Draw runs.
            set
            {
                mLocation = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// データファイルから新規で作ったチップならtrue、そうでなければfalse
        /// </summary>
        public bool NewChipFlag
        {
            // DCMotor and NewFunction set this true in both of their constructors, and Start sets
            // it false.
            get
            {
                return mNewchipFlag;
            }
            set
            {
                mNewchipFlag = value;
            }
        }

        /// <summary>
        /// 編集モードにて現チップを選択中のときにtrue、未選択ならfalse
        /// </summary>
        public bool SelectFlag
        {
            get
            {
                return mSelectFlag;
            }
            set
            {
                mSelectFlag = value;
            }
        }

        /// <summary>
        /// もし設定対象チップならtrue、そうでないならfalse
        /// </summary>
        public bool VisibleFlag
        {
            // NewFunction.Draw uses this flag to choose between its show mark and its hide mark.
            get
            {
                return mVisible;
            }
            set
            {
                mVisible = value;
            }
        }

        /// <summary>
        /// 有効チップの中で、何もコントロールしていないならfalse、コントロールしているならtrue
        /// </summary>
        public bool EnableFlag
        {
            get
            {
                return mEnable;
            }
            set
            {
                mEnable = value;
            }
        }

        /// <summary>
        /// 取得、設定
        /// このチップが属しているファンクションチップのデータ
        /// </summary>
        public System.Text.StringBuilder BelongFunction
        {
            get
            {
                return mBelongFunction;
            }
            set
            {
                // Clearing and inserting keep the same StringBuilder instance. Any reference
                // already taken through the getter therefore sees the new text, and edits made
                // through the getter change the chip itself.
                mBelongFunction.Remove(0, mBelongFunction.Length);
                mBelongFunction.Insert(0, value);
            }
        }

        /// <summary>
        /// 取得、設定
        /// このチップの名前のデータ
        /// </summary>
        public System.Text.StringBuilder Name
        {
            get
            {
                return mName;
            }
            set
            {
                // Same in-place replacement as BelongFunction, so the builder that a subclass's
                // DrawString reads stays the same object.
                mName.Remove(0, mName.Length);
                mName.Insert(0, value);
            }
        }

        /// <summary>
        /// 取得、設定
        /// このチップがもつ機能をわかりやすく数字で説明したデータ
        /// </summary>
        public System.Text.StringBuilder ChipInfo
        {
            get
            {
                return mChipInfo;
            }
            set
            {
                // Replaced in place. DCMotor.DrawString clears and rebuilds this same builder on
                // every draw, so text set here on such a chip lasts only until its next draw.
                mChipInfo.Remove(0, mChipInfo.Length);
                mChipInfo.Insert(0, value);
            }
        }

        /// <summary>
        /// サブチップ固有の数
        /// サブチップ100番台
        /// システム制御系、デバイス系
        /// サブチップ200番台
        /// 制御系
        /// サブチップ300番台
        /// 判定系
        /// サブチップ400番台
        /// 演算系
        /// サブチップ500番台
        /// 通信系
        /// サブチップ900番台
        /// その他
        /// </summary>
        protected int mSubchipkind;

        /// <summary>
        /// 取得
        /// 各系統で指定されている数値
        /// </summary>
        public int GetSubChipKind
        {
            // The alignment methods branch on this value. Above 110 and below 190, or exactly 10,
            // means a container that brings an end chip. Below 120 and not 10 means a plain chip.
            // Above 180 means an end chip.
            get
            {
                return mSubchipkind;
            }
        }

        /// <summary>
        /// 取得
        /// 次のチップへの繋ぎ目画像
        /// </summary>
        public Bitmap GetLinkImg
        {
            get
            {
                return mLinkImg;
            }
        }

        /// <summary>
        /// 取得
        /// 次のチップへの繋ぎ目を引く位置
        /// </summary>
        public List<Point> DrawLinkPositions
        {
            // Returns the list itself. Each point's X places one link image in DrawLink and
            // PrintDrawLink.
            get
            {
                return drawiLinkPositions;
            }
        }

        /// <summary>
        /// 取得、設定
        /// 現チップの画像
        /// </summary>
        public Bitmap ChipImg
        {
            // Returns mBgImg, the composed bitmap that base Draw blits, not the face image held in
            // mChipImg.
            get
            {
                return mBgImg;
            }
            set
            {
                mBgImg = value;
            }
        }

        /// <summary>
        /// Kind ranges used by the editor: START is the start chip, NPDU the motor chip,
        /// kinds above DEVADDRESS and below SETTING are container chips, and SETTING and above
        /// are end chips
        /// </summary>
        public enum SUBCHIPKIND
        {
            START = 0,
            NPDU = 20,
            DEVADDRESS = 110,
            SETTING = 190
        }

        /// <summary>
        /// Chip kinds of the download byte-code switch. IR_END is the kind of ColorSensorEnd and
        /// Color_END that of IRSensorEnd: the colour chip pushes the remote jump stacks, which only
        /// the handler IR_END goes to pops, and the IR chip pushes nothing.
        /// </summary>
        public enum CHP_SUBKIND
        {
            /// <summary>
            /// Same value as NewFunction's kind and cChipKind.USER_FUNCTION, which the alignment
            /// methods treat as a container.
            /// </summary>
            NewFunction = 10,
            /// <summary>
            /// The kind DCMotor sets; it also equals SUBCHIPKIND.NPDU.
            /// </summary>
            Direction = 20,
            Servo = 30,
            Vocie = 40,
            Matrix = 50,
            ON = 60,
            OFF = 70,
            Variable = 80,
            Calculator = 90,
            Delay = 100,
            Break = 110,
            While = 120,
            Loop = 130,
            If = 140,
            Remocon = 150,
            Remocon8Key = 151,
            BTRemocon = 152,
            BTRemocon10Key = 153,
            Sensor = 160,
            Live_Sensor = 161,
            DMSensor = 162,
            Average = 163,
            Color = 164,
            Contact = 170,
            Rand = 180,
            /// <summary>
            /// From this value upward the kinds fall in the end chip range of SUBCHIPKIND.SETTING,
            /// and the alignment methods send any kind above 180 that is not a container to their
            /// end chip branch.
            /// </summary>
            While_END = 190,
            Loop_END = 200,
            If_END = 210,
            Remocon_END = 220,
            Color_END = 230,
            DualIR_END = 231,
            LCD = 232,
            IR_END = 234,
            Contact_End = 240,
            Rand_End = 250
        }

        /// <summary>
        /// Kinds the dialogs test when they walk chip lists: LOGIC_AND to LOGIC_Time are the
        /// container chips, LOGIC_SWITCH the If chip, and kinds between LINKED_CHIP and ACT_CHIP
        /// have a FirstArray
        /// </summary>
        public static class cChipKind
        {
            /// <summary>
            /// USER_FUNCTION, and any kind strictly between LINKED_CHIP and ACT_CHIP, match the
            /// container test used by AlignmentArray and AlignmentNoArray.
            /// </summary>
            public const int USER_FUNCTION = 10;
            public const int LINKED_CHIP = 110;
            public const int LOGIC_AND = 120;
            public const int LOGIC_SWITCH = 140;
            public const int LOGIC_Time = 180;
            public const int ACT_CHIP = 190;
        }

        protected const int LINK_HEIGHT = 6;
        protected System.Text.StringBuilder mName = new System.Text.StringBuilder();
        protected System.Text.StringBuilder mChipInfo = new System.Text.StringBuilder();
        protected System.Text.StringBuilder mBelongFunction = new System.Text.StringBuilder();
        protected System.Drawing.StringFormat mStrFormat = new StringFormat();
        /// <summary>
        /// Subclass Draw methods take their drawing origin from this point. Only the copy
        /// constructor assigns it in this class, so by default it is (0,0), and at (0,0) mRect
        /// covers the chip bitmap exactly and the face image fills it.
        /// </summary>
        protected System.Drawing.Point mMousept = new System.Drawing.Point();
        /// <summary>
        /// Every chip gets its own empty list from this initializer, including copies made by the
        /// copy constructor, which does not carry the source's positions over.
        /// </summary>
        protected List<Point> drawiLinkPositions = new System.Collections.Generic.List<Point>();

        protected bool mNewchipFlag;
        protected bool mSelectFlag;
        protected bool mVisible;
        protected bool mEnable;
        protected bool mRemoconDefaultFalg;

        /// <summary>
        /// 現チップの親チップ
        /// </summary>
        protected BaseChip mParentChip;

        /// <summary>
        /// 現チップの大元の親チップ
        /// </summary>
        protected BaseChip mOriginParentChip;

        /// <summary>
        /// 接続元のチップ
        /// </summary>
        protected BaseChip mPreChip;

        /// <summary>
        /// 次のチップ
        /// </summary>
        protected BaseChip mNextChip;

        /// <summary>
        /// 表示するが実行しないチップ
        /// </summary>
        protected BaseChip mNoNextChip;

        /// <summary>
        /// 終端チップ
        /// </summary>
        protected BaseChip mEndChip;

        /// <summary>
        /// 表示するが実行しない場合の終端チップ
        /// </summary>
        protected BaseChip mNoEndChip;

        /// <summary>
        /// 各設定ボタンを押したとき開くダイアログ
        /// </summary>
        protected ChipsDialogue.BaseForm mChipDlg;

        /// <summary>
        /// 実行用の配列
        /// </summary>
        protected ArrayList mArray;

        /// <summary>
        /// 実行しない配列
        /// </summary>
        protected ArrayList mNoArray;

        /// <summary>
        /// 現チップの背景画像
        /// </summary>
        protected Bitmap mBgImg;

        /// <summary>
        /// 現チップからの接続画像
        /// </summary>
        protected Bitmap mLinkImg;

        /// <summary>
        /// 現チップに接続がない場合の繋ぎ目
        /// </summary>
        protected Bitmap mUnLinkImg;

        /// <summary>
        /// 設定対象現チップのときに出す画像
        /// </summary>
        protected Bitmap mVisibleImg;

        /// <summary>
        /// 設定対象現チップ以外のときに出す画像
        /// </summary>
        protected Bitmap mInvisibleImg;

        /// <summary>
        /// 現チップの画像
        /// </summary>
        protected System.Drawing.Image mChipImg;

        /// <summary>
        /// Gfx作成用
        /// </summary>
        protected System.Drawing.Graphics mBaseGr;

        /// <summary>
        /// 座標
        /// </summary>
        protected System.Drawing.Point mLocation;

        /// <summary>
        /// 大きさ
        /// </summary>
        protected System.Drawing.Size mSize;

        /// <summary>
        /// 当たり判定用四角形
        /// </summary>
        protected System.Drawing.Rectangle mRect;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseChip()
        {

        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="origin">コピー用チップ</param>
        public BaseChip(BaseChip origin)
        {
            // 現チップの実行用配列
            mArray = origin.mArray;

            // 現チップのドローイング
            mBaseGr = origin.mBaseGr;

            // ファンクションに関連する値
            mBelongFunction = new System.Text.StringBuilder(origin.mBelongFunction.ToString());

            // 現チップの背景用画像
            mBgImg = origin.mBgImg;

            // 現チップのダイアログ
            mChipDlg = origin.mChipDlg;

            // 現チップの機能説明
            mChipInfo = new System.Text.StringBuilder(origin.mChipInfo.ToString());

            // 現チップが有効かどうか
            mEnable = origin.mEnable;

            // 現チップの終端チップ
            mEndChip = origin.EndChip;

            // 現チップが設定中以外のときに描画する画像
            mInvisibleImg = origin.mInvisibleImg;

            // 現チップが次のチップへ接続するときの画像
            mLinkImg = origin.mLinkImg;

            // 現チップの描画位置
            mLocation = origin.mLocation;

            // 現チップのマウス初期座標
            mMousept = origin.mMousept;

            // 現チップの名前
            mName = new System.Text.StringBuilder(origin.mName.ToString());

            // 現チップが新規かどうか
            mNewchipFlag = origin.mNewchipFlag;

            // 現チップの次のチップ
            mNextChip = origin.mNextChip;

            // 現チップの非実行用配列
            mNoArray = origin.mNoArray;

            // 現チップの非実行終端チップ
            mNoEndChip = origin.mNoEndChip;

            // 現チップの非実行次チップ
            mNoNextChip = origin.mNoNextChip;

            // 現チップの大元の親のチップ
            mOriginParentChip = origin.mOriginParentChip;

            // 現チップの親チップ
            mParentChip = origin.mParentChip;

            // 現チップの接続元のチップ
            mPreChip = origin.mPreChip;

            // 現チップの範囲
            mRect = origin.mRect;

            // 現チップが選択中かどうか
            mSelectFlag = origin.mSelectFlag;

            // 現チップの大きさ
            mSize = origin.mSize;

            // 現チップの文字列書式
            mStrFormat = origin.mStrFormat;

            // 現チップの固有の数
            mSubchipkind = origin.mSubchipkind;

            // 現チップに接続がない場合の繋ぎ目画像
            mUnLinkImg = origin.mUnLinkImg;

            // 現チップが設定対象かどうか
            mVisible = origin.mVisible;

            // 現チップが設定対象のときに描画する画像
            mVisibleImg = origin.mVisibleImg;
        }

        /// <summary>
        /// Drawing用関数
        /// </summary>
        /// <param name="drawGr">Rogicのスクリーンバッファ</param>
        /// <param name="pt">描画する座標</param>
        /// <param name="selectedchip">選択中のチップ</param>
        /// <returns>trueで処理が成功、falseで失敗</returns>
        public virtual bool Draw(Graphics drawGr, Point pt, BaseChip selectedchip)
        {
            // 座標の設定
            mLocation = pt;

            // チップの当たり判定の設定
            mRect = new Rectangle(mLocation, mSize);

            // チップの描画
            drawGr.DrawImage(mBgImg, pt);

            // 繋ぎ目の描画
            DrawLink(drawGr, selectedchip);

            // Always reports success. By this point mRect has moved to pt, so DrawLink, called on
            // the chip passed in as selectedchip, places its link against that chip's current
            // rectangle.
            return true;
        }

        /// <summary>
        /// Copies the image file into a new bitmap and releases the file at once.
        /// </summary>
        protected static Bitmap LoadBitmap(string path)
        {
            // The copy is needed because an image from Image.FromFile stays tied to its file until
            // disposed. The using block disposes it once new Bitmap has taken the pixels, and a
            // missing file makes FromFile throw.
            using (Image img = Image.FromFile(path))
            {
                return new Bitmap(img);
            }
        }

        /// <summary>
        /// Drawing処理用再定義繋ぎ目関数
        /// </summary>
        /// <param name="drawGr">接続対象のGraphics</param>
        /// <param name="thischip">表示対象のチップ</param>
        /// <returns>trueで繋ぎ目の描画成功</returns>
        public virtual bool DrawLink(Graphics drawGr, BaseChip thischip)
        {

            // 繋ぎ目の描画
            if (thischip.mPreChip != null && mLinkImg != null)
            {
                // thischip is the chip Draw received as the selected chip, so both the PreChip
                // test and the rectangle come from it, not from this chip. A null mLinkImg, as in
                // Start or NewFunctionEnd, skips drawing. With no stored positions and a rect at
                // (100,200), the image goes to (120,192).
                if (drawiLinkPositions.Count > 0)
                {
                    // 複数個前のチップから繋げられている
                    for (int i = 0; i < drawiLinkPositions.Count; i++)
                    {
                        // Only X varies per entry, and every copy is drawn 8 pixels above
                        // thischip's top. For example, stored X values 40 and 140 with the top at
                        // 200 give images at (60,192) and (160,192).
                        drawGr.DrawImage(mLinkImg, new Point(drawiLinkPositions[i].X + 20, thischip.GetRect.Top - 8));
                    }
                }
                else
                {
                    // 直前のチップから一個のみ繋げられている
                    drawGr.DrawImage(mLinkImg, new Point(thischip.GetRect.X + 20, thischip.GetRect.Top - 8));
                }
            }

            return true;
        }

        /// <summary>
        /// 印刷用Drawing関数
        /// </summary>
        /// <param name="drawGr">Rogicのスクリーンバッファ</param>
        /// <param name="pt">描画座標</param>
        /// <param name="selectedchip">選択中のチップ</param>
        /// <returns>trueで処理成功、falseで処理失敗</returns>
        public virtual bool PrintDraw(Graphics drawGr, Point pt, BaseChip selectedchip)
        {
            // チップの描画
            drawGr.DrawImage(mBgImg, pt);

            // PrintDraw leaves mLocation and mRect untouched, so printing does not move the
            // on-screen hit rectangle; the link is placed from pt instead.
            PrintDrawLink(drawGr, selectedchip, pt);

            return true;
        }

        /// <summary>
        /// 印刷Drawing処理用再定義繋ぎ目関数
        /// </summary>
        /// <param name="drawGr">描画対象のGraphics</param>
        /// <param name="thischip">描画対象となるチップ</param>
        /// <param name="pt">描画座標</param>
        /// <returns>trueで繋ぎ目描画成功、falseで繋ぎ目描画失敗</returns>
        public virtual bool PrintDrawLink(Graphics drawGr, BaseChip thischip, Point pt)
        {
            // 逆参照しないようにポジションリストを作成
            List<Point> linkpos = new System.Collections.Generic.List<Point>();
            // The points are copied into linkpos, and the drawing loop below indexes linkpos using
            // drawiLinkPositions.Count. The two counts match because nothing in between changes
            // the list.
            for (int i = 0; i < drawiLinkPositions.Count; i++)
            {
                linkpos.Add(new Point(drawiLinkPositions[i].X, drawiLinkPositions[i].Y));
            }

            // 繋ぎ目の描画
            if (thischip.mPreChip != null && mLinkImg != null)
            {
                if (drawiLinkPositions.Count > 0)
                {
                    // 複数個前のチップから繋げられている
                    for (int i = 0; i < drawiLinkPositions.Count; i++)
                    {
                        // Printed links sit 6 pixels above pt, not 8 above the hit rectangle as on
                        // screen. For pt (50,300) and a stored X of 40, the image goes to
                        // (60,294).
                        drawGr.DrawImage(mLinkImg, new Point(linkpos[i].X + 20, pt.Y - 6));
                    }
                }
                else
                {
                    // 直前のチップから一個のみ繋げられている
                    drawGr.DrawImage(mLinkImg, new Point(pt.X + 20, pt.Y - 6));
                }
            }

            return true;
        }

        /// <summary>
        /// リンクを全て繋がるまでの流れを作る
        /// </summary>
        /// <param name="chip">繋がれるチップ</param>
        /// <returns>実際に流れを作ったものの配列</returns>
        public virtual ArrayList AlignmentNoArray(BaseChip chip)
        {
            // Clones every chip in chip.SecondArray and threads the clones into the not-executed
            // chain running from this chip through NoNextChip to NoEndChip. The returned list
            // holds the clones in chain order, with each container clone followed by its end chip.
            ArrayList AceeptArray = new ArrayList();
            int count = 0;

            // An empty SecondArray leaves both loops idle, returns an empty list and changes no
            // link on this chip. SecondArray itself must not be null.
            count = chip.SecondArray.Count;

            for (int i = 0; i < count; i++)
            {
                BaseChip addchip = (BaseChip)chip.SecondArray[i];
                BaseChip acceptchip = (BaseChip)addchip.Clone();
                // A container brings its clone's EndChip along, and i++ skips the next source
                // entry, which must be that container's end chip. For NewFunction this EndChip is
                // the new NewFunctionEnd created in its copying constructor.
                if (acceptchip.GetSubChipKind > 110 && acceptchip.GetSubChipKind < 190 || acceptchip.GetSubChipKind == 10)
                {
                    AceeptArray.Add(acceptchip);
                    AceeptArray.Add(acceptchip.EndChip);
                    i++;
                    continue;
                }

                AceeptArray.Add(acceptchip);
            }


            // 配列のつながれる順番を調整する
            count = AceeptArray.Count;
            // The second pass rewires each clone by kind and position. For a source [A, B] of kind
            // 20: A' becomes NoNextChip with PreChip this and NextChip B', and B' gets PreChip A'
            // and NextChip NoEndChip and becomes NoEndChip's PreChip, giving this → A' → B' →
            // NoEndChip.
            for (int i = 0; i < count; i++)
            {
                BaseChip pos = (BaseChip)AceeptArray[i];
                if (AceeptArray.Count == 1)
                {
                    // A single clone is spliced in front of the current NoNextChip, so whatever
                    // chain followed is kept after it. NoEndChip must already be set, because its
                    // PreChip is written here.
                    pos.NextChip = NoNextChip;
                    NoEndChip.PreChip = pos;
                    NoNextChip = pos;
                    pos.PreChip = this;
                }
                else if (pos.GetSubChipKind > 110 && pos.GetSubChipKind < 190 || pos.GetSubChipKind == 10)
                {
                    // A container's next chip is its first child, or its end chip (the entry right
                    // after it) when it has no children. Either way the chain passes through its
                    // body to its end chip.
                    if (i == 0)
                    {
                        // 配列が0なら終端チップを次にする
                        if (pos.FirstArray.Count == 0)
                        {
                            pos.NextChip = (BaseChip)AceeptArray[i + 1];
                        }
                        else
                        {
                            pos.NextChip = (BaseChip)pos.FirstArray[0];
                        }
                        NoNextChip = pos;
                        pos.PreChip = this;
                        // NoEndChip.PreChip points to this container's end chip. An entry that
                        // ends the list assigns it again in its own branch.
                        NoEndChip.PreChip = pos.EndChip;
                    }
                    else
                    {
                        pos.PreChip = (BaseChip)AceeptArray[i - 1];
                        if (pos.FirstArray.Count == 0)
                        {
                            pos.NextChip = (BaseChip)AceeptArray[i + 1];
                        }
                        else
                        {
                            pos.NextChip = (BaseChip)pos.FirstArray[0];
                        }
                    }
                }
                else if (pos.GetSubChipKind < 120 && pos.GetSubChipKind != 10)
                {
                    // 終端チップ以外なら次を持たせる
                    if (i == 0)
                    {
                        // Plain chips are kinds below 120 other than 10; kinds 111 to 119 already
                        // matched the container branch. The list has at least two entries here, so
                        // the entry at i + 1 exists.
                        pos.NextChip = (BaseChip)AceeptArray[i + 1];
                        NoNextChip = pos;
                        pos.PreChip = this;
                    }
                    else if (i == AceeptArray.Count - 1)
                    {
                        pos.PreChip = (BaseChip)AceeptArray[i - 1];
                        // The last plain chip closes the chain onto NoEndChip and becomes its
                        // PreChip.
                        pos.NextChip = NoEndChip;
                        NoEndChip.PreChip = pos;
                    }
                    else
                    {
                        pos.PreChip = (BaseChip)AceeptArray[i - 1];
                        pos.NextChip = (BaseChip)AceeptArray[i + 1];
                    }
                }
                else if (pos.GetSubChipKind > 180)
                {
                    if (i == AceeptArray.Count - 1)
                    {
                        // End chips (above 180, since 181 to 189 count as containers) point back
                        // to the last child of their parent container, or to the entry before them
                        // when the parent has no children. ParentChip must be set, and its
                        // FirstArray is used even in this not-executed variant.
                        if (pos.ParentChip.FirstArray.Count == 0)
                        {
                            pos.PreChip = (BaseChip)AceeptArray[i - 1];
                        }
                        else
                        {
                            pos.PreChip = (BaseChip)pos.ParentChip.FirstArray[pos.ParentChip.FirstArray.Count - 1];
                        }
                        pos.NextChip = NoEndChip;
                        NoEndChip.PreChip = pos;
                    }
                    else
                    {
                        if (pos.ParentChip.FirstArray.Count == 0)
                        {
                            pos.PreChip = (BaseChip)AceeptArray[i - 1];
                        }
                        else
                        {
                            pos.PreChip = (BaseChip)pos.ParentChip.FirstArray[pos.ParentChip.FirstArray.Count - 1];
                        }
                        pos.NextChip = (BaseChip)AceeptArray[i + 1];
                    }
                }
            }

            // The list holds the clones and the end chips added with them, in chain order.
            return AceeptArray;
        }

        /// <summary>
        /// リンクを全て繋がるまでの流れを作る
        /// </summary>
        /// <param name="chip">繋がれるチップ</param>
        /// <returns>実際に流れを作ったものの配列</returns>
        public virtual ArrayList AlignmentArray(BaseChip chip)
        {
            // Same algorithm as AlignmentNoArray, run over FirstArray and wiring the executed
            // chain between this chip, NextChip and EndChip. NewFunction's copying constructor
            // calls it with the source function to build the new function's body.
            ArrayList AceeptArray = new ArrayList();
            int count = 0;

            count = chip.FirstArray.Count;

            for (int i = 0; i < count; i++)
            {
                BaseChip addchip = (BaseChip)chip.FirstArray[i];
                BaseChip acceptchip = (BaseChip)addchip.Clone();
                // Same container test and end chip pairing as in AlignmentNoArray.
                if (acceptchip.GetSubChipKind > 110 && acceptchip.GetSubChipKind < 190
                    || acceptchip.GetSubChipKind == 10)
                {
                    AceeptArray.Add(acceptchip);
                    AceeptArray.Add(acceptchip.EndChip);
                    i++;
                    continue;
                }

                AceeptArray.Add(acceptchip);
            }


            // 配列のつながれる順番を調整する
            count = AceeptArray.Count;
            for (int i = 0; i < count; i++)
            {
                BaseChip pos = (BaseChip)AceeptArray[i];
                if (AceeptArray.Count == 1)
                {
                    // With one clone, it goes right after this chip and before the old NextChip.
                    // For a new NewFunction that old next chip is its own end chip.
                    pos.NextChip = NextChip;
                    EndChip.PreChip = pos;
                    NextChip = pos;
                    pos.PreChip = this;
                }
                else if (pos.GetSubChipKind > 110 && pos.GetSubChipKind < 190 || pos.GetSubChipKind == 10)
                {
                    if (i == 0)
                    {
                        // 配列が0なら終端チップを次にする
                        if (pos.FirstArray.Count == 0)
                        {
                            pos.NextChip = (BaseChip)AceeptArray[i + 1];
                        }
                        else
                        {
                            pos.NextChip = (BaseChip)pos.FirstArray[0];
                        }
                        NextChip = pos;
                        pos.PreChip = this;
                        // EndChip.PreChip takes the nested container's end chip, so stepping back
                        // from this chip's end reaches that nested end first.
                        EndChip.PreChip = pos.EndChip;
                    }
                    else
                    {
                        pos.PreChip = (BaseChip)AceeptArray[i - 1];
                        if (pos.FirstArray.Count == 0)
                        {
                            pos.NextChip = (BaseChip)AceeptArray[i + 1];
                        }
                        else
                        {
                            pos.NextChip = (BaseChip)pos.FirstArray[0];
                        }
                    }
                }
                else if (pos.GetSubChipKind < 120 && pos.GetSubChipKind != 10)
                {
                    // 終端チップ以外なら次を持たせる
                    if (i == 0)
                    {
                        pos.NextChip = (BaseChip)AceeptArray[i + 1];
                        NextChip = pos;
                        pos.PreChip = this;
                    }
                    else if (i == AceeptArray.Count - 1)
                    {
                        pos.PreChip = (BaseChip)AceeptArray[i - 1];
                        // For example, with a source [A, B, C] of plain kinds, C' gets NextChip
                        // EndChip and EndChip.PreChip becomes C'.
                        pos.NextChip = EndChip;
                        EndChip.PreChip = pos;
                    }
                    else
                    {
                        pos.PreChip = (BaseChip)AceeptArray[i - 1];
                        pos.NextChip = (BaseChip)AceeptArray[i + 1];
                    }
                }
                else if (pos.GetSubChipKind > 180)
                {
                    if (i == AceeptArray.Count - 1)
                    {
                        if (pos.ParentChip.FirstArray.Count == 0)
                        {
                            pos.PreChip = (BaseChip)AceeptArray[i - 1];
                        }
                        else
                        {
                            // A nested container's end chip follows that container's last child.
                            // For example, a cloned function holding [X] gives its end chip
                            // PreChip X.
                            pos.PreChip = (BaseChip)pos.ParentChip.FirstArray[pos.ParentChip.FirstArray.Count - 1];
                        }
                        pos.NextChip = EndChip;
                        EndChip.PreChip = pos;
                    }
                    else
                    {
                        if (pos.ParentChip.FirstArray.Count == 0)
                        {
                            pos.PreChip = (BaseChip)AceeptArray[i - 1];
                        }
                        else
                        {
                            pos.PreChip = (BaseChip)pos.ParentChip.FirstArray[pos.ParentChip.FirstArray.Count - 1];
                        }
                        pos.NextChip = (BaseChip)AceeptArray[i + 1];
                    }
                }
            }

            return AceeptArray;
        }

        /// <summary>
        /// 文字列用Drawing関数
        /// </summary>
        /// <param name="drawGr">Rogicのスクリーンバッファ</param>
        /// <returns>trueで処理成功、falseで処理失敗</returns>
        public virtual bool DrawString(Graphics drawGr)
        {
            // Base chips draw no text. DCMotor and NewFunction override this to write onto their
            // own bitmap.
            return true;
        }

        /// <summary>
        /// 現チップの座標設定
        /// </summary>
        /// <param name="pt">設定する現チップの座標</param>
        /// <returns>trueで処理成功、falseで処理失敗</returns>
        public virtual bool SetPosition(Point pt)
        {
            mLocation = pt;
            // Moves the chip without drawing, and the hit rectangle keeps mSize. For example, pt
            // (10,20) with size 82x56 gives a rectangle from (10,20) to (92,76).
            mRect = new Rectangle(mLocation, mSize);

            return true;
        }

        /// <summary>
        /// 設定ダイアログ表示
        /// </summary>
        public virtual void DlgOpen()
        {
            // タスクバーにダイアログが出ないようフォームの設定
            mChipDlg.ShowInTaskbar = false;

            // 現チップのダイアログ表示
            mChipDlg.ShowDialog();

        }

        /// <summary>
        /// オーバーロード
        /// 設定ダイアログ表示
        /// </summary>
        public virtual void DlgOpen(System.Windows.Forms.Form param)
        {
            // タスクバーにダイアログが出ないようフォームの設定
            mChipDlg.ShowInTaskbar = false;

            // 親ウインドウ設定
            mChipDlg.Owner = param;

            // 現チップのダイアログ表示
            mChipDlg.ShowDialog(param);

        }

        /// <summary>
        /// クローン作成
        /// </summary>
        /// <returns>作成したBaseChipクラスオブジェクト</returns>
        public virtual object Clone()
        {
            // The copy constructor gives the clone its own name, info and function-name builders
            // but shares the arrays, dialog, images, Graphics and every neighbour link with this
            // chip. The result is a plain BaseChip even for subclasses that do not override Clone,
            // such as Start or NewFunctionEnd.
            BaseChip baseChip = new BaseChip(this);

            return baseChip;
        }
    }
}
