/*
 * Draws an IMGUI modal dialog for picking a file, picking a folder or naming a file to save, and
 * reports the choice through the OK and Cancel delegates. OpenFileBrowser lists DirPath into
 * parallel folder, file and icon lists, then OnGUI draws OpenFileWindow each frame while Show is
 * set. Clicks there change DirPath, FilePath, FileName and SelectID, and a second click on a
 * folder rebuilds the lists. Image icons are swapped for loaded pictures by a coroutine that is
 * stopped before the lists are rebuilt after a click. A second, flat window driven by Show2 shows
 * the recursive FileList built by GetFiles.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class FileBrowser : MonoBehaviour
{
    //FileBrowserの種類
    public enum FileBrowserType
    {
        OpenFile = 0,
        OpenDir = 1,
        SaveFile = 2
    };             
    /// <summary>
    /// Checked throughout: it decides whether files are listed, whether clicking a folder fills
    /// FileName, whether FileName can be typed and what OK returns.
    /// </summary>
    public FileBrowserType MyFileBrowser;               
 
    /// <summary>
    /// Copied into FileName, and joined onto DirPath for FilePath, by WindowRectSet in SaveFile
    /// mode.
    /// </summary>
    public string DefaultSaveFileName;  
    /// <summary>
    /// Folder whose contents are shown; an empty string makes the window show the drive roots from
    /// RootDirectory instead.
    /// </summary>
    public string DirPath;           
    /// <summary>
    /// Full path of the highlighted item; a click on an item whose path already equals this counts
    /// as the second click that opens or confirms it.
    /// </summary>
    public string FilePath;      
    /// <summary>
    /// Value handed back to the caller; ResultOK refuses to close while it is empty.
    /// </summary>
    public string FileName;            
    /// <summary>
    /// Element 0 is only a label written before the bracket of ExtensionString; elements from 1 on
    /// are the filters, compared with the lowercased file extension including its dot, so they must
    /// look like ".png". OpenFile and SaveFile modes need at least one element, because
    /// WindowRectSet reads element 0.
    /// </summary>
    public string[] Extension;  
  
    /// <summary>
    /// Show draws the folder browser and Show2 the flat FileList window; OnGUI checks both every
    /// frame.
    /// </summary>
    public bool Show; 
    public bool Show2;
    public bool UseExtension = true;          //ファイル検索時に拡張子を使用

    public delegate void DialogResult(string path,string filename);    //返り値はstring path,string filename
    public DialogResult DialogResultOK;                                           //OKボタンを押したとき
    public DialogResult DialogResultCancel;                                   //Cancelボタンを押したとき
                                     
    public bool DragWindowFlag = true;               //ウィンドウをドラッグで移動できるかどうか（デフォルト：ウィンドウを移動できる）
    public bool FullScreenFlag = true;             //画面サイズが変わったときにRectサイズを合わせるかどうか（デフォルト：変わる)
    public Rect DefaultWindowRect = new Rect(10,10,Screen.width,Screen.height); //自分で設定したサイズがいいときはここフラグを消してRectを入れる

    /// <summary>
    /// Live window rectangle, reassigned from GUI.ModalWindow each frame so drags persist, and
    /// reset by WindowRectSet on every open.
    /// </summary>
    private Rect OpenFileRect = new Rect(20,20,Screen.width,Screen.height);
    /// <summary>
    /// Candidate drive roots that existed when Start ran; shown as the grid when DirPath is empty.
    /// </summary>
    private List<string> RootDirectory = new List<string>();
    private string ExtensionString;
    /// <summary>
    /// Every matching file under the folder given to GetFiles, searched recursively; only
    /// OpenFileWindow2 draws it.
    /// </summary>
    public List<FileInfo> FileList = new List<FileInfo>();
    public List<DirectoryInfo> FArea_DirList = new List<DirectoryInfo>();
    public List<FileInfo> FArea_FileList = new List<FileInfo>();
    /// <summary>
    /// Holds one icon per entry of FArea_FileList at the same index, so both lists must grow
    /// together; SetPicTextures overwrites image entries in place.
    /// </summary>
    public List<Texture2D> FArea_PicList = new List<Texture2D>();
 
    //以下設定可能なパラメーター
    public string Title = string.Empty;                                   //ウィンドウ上部のタイトル
    public float PathAreaHeight = 100;                            //上からのパスを表示させるためのスペースの長さ
    public Vector2 PathTitlePos = new Vector2(10,10);     //Pathを表示させるためのラベルの位置
    public Vector2 PathBtnSize = new Vector2(90,30);        //パスボタンの大きさ
    public Vector2 PathBtnPos = new Vector2(100,10);         //最初のパスボタンの位置     
    public float EnterAreaHeight = 60;                               //下部の決定ボタンエリアの縦の長さ
    public Vector2 EnterAreaTitlePos = new Vector2(25,22);  //ファイル名label、拡張子タイトルlabelの位置
    public Vector2 EnterAreaPos = new Vector2(115,40);          //ファイル名label、拡張子ボタンの位置
    public Vector2 EnterAreaSize = new Vector2(500,30);           //ファイル名label、拡張子ボタンの大きさ
    public Vector2 EnterBtnPos = new Vector2(50,30);             //決定ボタンの位置
    public Vector2 EnterBtnSize = new Vector2(50,30);               //決定ボタンの大きさ
    public Vector2 ExtensionBoxSize = new Vector2(50,30);     //拡張子ボタンの大きさ
    public float LeftBorder= 20;                                            //左ウィンドウ端から上ウィンドウに書かれた文字の範囲の長さ
    public float RightBorder = 20;                                           //右ウィンドウ端から上ウィンドウに書かれた文字の範囲の長さ
    public float TopBorder = 30;                                            //上ウィンドウ端から上ウィンドウに書かれた文字の範囲の長さ
    public float BottomBorder = 20;                                       //下ウィンドウ端から下ウィンドウに書かれた文字の範囲の長さ
    public float MiniBorder= 10;                                             //↑に対する範囲からウィンドウ内の文字・ボタン類への長さ
    /// <summary>
    /// Grid index n is drawn at column n % XCount and row n / XCount, so with 8 per row item 10
    /// sits at column 2, row 1.
    /// </summary>
    public int XCount = 8;                                                         //ボタンが並ぶ数
    public Vector2 PicSize = new Vector2(100,100);             //画像ボタンのサイズ
    public Vector2 TextSize = new Vector2(100,15);               //テキストのサイズ
    public GUISkin mySkin;                                                   //使用するGUIスキン
    public float ScrollHeight = 20;                                       //スクロールバーの長さ
    public Texture2D RootTexture;
    public Texture2D DirTexture;
    public Texture2D FileTexture;  
    public Texture2D AudioTexture;
    public Texture2D PicTexture; 
    public Texture2D BoxTexture; 
    public AudioClip SE_Error;
 
    //以下変数
    private Vector2 FileSpacing;               //ボタンの間隔
    /// <summary>
    /// Index in the combined grid (folders first, then files) of the highlighted cell, or -1 for
    /// none.
    /// </summary>
    private int SelectID=-1;                            //フォーカスしているボタンのID
    private Vector2 FileScrollPosition = Vector2.zero;
    /// <summary>
    /// Scroll content size computed at the end of each draw and used by the next frame's
    /// BeginScrollView, so a new listing gets its right size one frame late.
    /// </summary>
    private Vector2 FileView = Vector2.zero;
    private Vector2 PathScrollPosition = Vector2.zero;
    /// <summary>
    /// Same one-frame-late content size, for the breadcrumb scroll area.
    /// </summary>
    private Vector2 PathView = Vector2.zero;
    // Use this for initialization
    void Start()
    {
        FilePath = string.Empty;
        // Starting folder; OpenFileBrowser lists it unless a caller has replaced or cleared it
        // first.
        DirPath = Application.persistentDataPath;

        // Both window draw methods overwrite this with their own spacing, so this value only
        // matters before the first draw.
        FileSpacing = new Vector2(PicSize.x,PicSize.y+TextSize.y+8)+new Vector2(MiniBorder*2,MiniBorder);

        //ディレクトリがあるドライブを探してディレクトリに個々のドライブを追加していって探すときに使用
        string[] rc=new string[]{@"C:/",@"D:/",@"E:/", @"F:/", @"G:/", @"H:/", @"I:/", @"J:/", @"K:/", @"L:/", @"M:/", @"N:/", @"O:/", @"P:/", @"Q:/", @"R:/",  "S:/",  "V:/",  "T:/",  "U:/",  "W:/",  "X:/",  "Y:/",  "Z:/", "/"};
        // Keeps only the candidate roots that exist on this machine, in the order of the array.
        foreach (var d in rc)   
        {
           DirectoryInfo di=new DirectoryInfo(d);        
            if (di.Exists == true)
            {
                RootDirectory.Add(d);
            }
        }
    }

    //ウィンドウを表示させるための場所。もし存在しているウィンドウがわからなくなるときにまとめてOnGUIで表示させるとわかりやすいかなと思って置いてあります。
    void OnGUI()
    {
        // Both windows use window ID 0 and share OpenFileRect and mySkin.
        if (Show == true)
        {
            GUI.skin = mySkin;
            //ModalWindowでは何も見えなくなる
            OpenFileRect = GUI.ModalWindow(0, OpenFileRect, OpenFileWindow, Title);
        }
        if (Show2 == true)
        {
            GUI.skin = mySkin;
            //ModalWindowでは何も見えなくなる
            OpenFileRect = GUI.ModalWindow(0, OpenFileRect, OpenFileWindow2, Title);
        }
    }

    /// <summary>
    /// Lists DirPath before showing, so the first frame already has content; with an empty DirPath
    /// nothing is listed and the drive roots are shown. WindowRectSet runs afterwards and sets the
    /// rectangle, the extension label and, per mode, FileName and FilePath.
    /// </summary>
    public void OpenFileBrowser()
    {
        //DirPathが設定されていると指定先のディレクトリへ行けます
        if (DirPath.Length != 0)
        {
            InitialFileArea(DirPath);
        }
        Show = true;
    
        WindowRectSet();
    }

    //ウィンドウに関する情報
    void OpenFileWindow(int windowID)
    {
        //ウィンドウが大きくなった時用
        Vector2 GrandBorder = new Vector2(LeftBorder,TopBorder);  //大きさの元になる左上の座標

        //パスを表示させるための背景のラベルの座標
        Vector2 PathRelativePos = GrandBorder+new Vector2(0,PathAreaHeight+MiniBorder);

        //背景のラベル表示（表示文字なし）
        GUI.Box(new Rect(PathRelativePos.x,PathRelativePos.y,OpenFileRect.width-LeftBorder-RightBorder,OpenFileRect.height-PathRelativePos.y-EnterAreaHeight),string.Empty);
        // Path bar background at the top; the box above covers the area from below it down to the
        // enter area.
        GUI.Box(new Rect(GrandBorder.x,GrandBorder.y,OpenFileRect.width-LeftBorder-RightBorder,PathAreaHeight),string.Empty);  

        //DirPathを表示させるためのラベル表示（「DirPath」と表示）
        GUI.Label(new Rect(GrandBorder.x+PathTitlePos.x,GrandBorder.y+PathTitlePos.y,PathBtnPos.x-GrandBorder.x-MiniBorder,PathAreaHeight-MiniBorder*2),"DirPath:");

        // Recomputed every draw; with the default 100 by 100 icons, 15-high labels and MiniBorder
        // 10, each cell is 105 by 115.
        FileSpacing = new Vector2(PicSize.x,PicSize.y+TextSize.y)+new Vector2(MiniBorder/2,0);

        //パスのスクロール範囲作成
        Rect PathScroll = new Rect(GrandBorder.x+PathBtnPos.x,GrandBorder.y+PathBtnPos.y,OpenFileRect.width-(GrandBorder.x+PathBtnPos.x+ScrollHeight+MiniBorder),PathAreaHeight-ScrollHeight);

        //画像の幅を作成
        Vector2 FileRelativePos = PathRelativePos+ new Vector2(MiniBorder,MiniBorder);   //画像ボタンの場所
        //フォルダ名の場所
        Vector2 FileRelativePos2 = FileRelativePos+new Vector2(MiniBorder,MiniBorder);
 
        //ファイルが張り付いた時の名前の場所
        Vector2 FileRelativePos3 = FileRelativePos+new Vector2(MiniBorder,MiniBorder+PicSize.y); 

        //スクロールの範囲
        Rect FileScroll = new Rect(FileRelativePos.x,FileRelativePos.y,OpenFileRect.width-(LeftBorder+RightBorder+ScrollHeight),OpenFileRect.height-(PathRelativePos.y+EnterAreaHeight+ScrollHeight));



        // A non-empty DirPath shows that folder's contents under a breadcrumb bar; an empty one
        // shows the drive roots.
        if (DirPath.Length != 0)
        {
            DirectoryInfo di = new DirectoryInfo(DirPath);
   
            // Counts the Root button, the current folder and one slot per ancestor: for
            // C:/Games/Saves the walk passes Games and C:/ before Parent is null, giving 4.
            int PathCount=2;    //パスボタンの数をセット
            while (true)
            {
                //上に上がれなくなったら
                if (di.Parent==null)
                {
                    break;
                }
                PathCount+=1;
                di = di.Parent; //次のディレクトリを作成
            }

            // The walk above used up di, so it is rebuilt from DirPath for the breadcrumb loop
            // below.
            di = new DirectoryInfo(DirPath);

            FileScrollPosition = GUI.BeginScrollView(FileScroll, FileScrollPosition, 
            new Rect(FileScroll.x,FileScroll.y,FileView.x,FileView.y));

            //フォーカスしているボタンがあったら色を変える
            if (SelectID > -1)
            {
                // Drawn before the buttons so the highlight sits behind the selected icon, using
                // the same grid formula as the buttons.
                GUI.DrawTexture(new Rect(FileRelativePos2.x + ((SelectID % XCount) * FileSpacing.x),
                    FileRelativePos2.y + ((SelectID / XCount) * FileSpacing.y), PicSize.x,
                	PicSize.y),BoxTexture);
            }
            //ファイルパス表示
            int Count=0;
            // Folders take grid indices from 0 and files continue from the same Count, which is
            // how SelectID is numbered.
            foreach (DirectoryInfo DI in FArea_DirList)
            {
                GUI.Label(new Rect(FileRelativePos3.x + ((Count % XCount) * FileSpacing.x),
                    FileRelativePos3.y + ((Count / XCount) * FileSpacing.y), TextSize.x,TextSize.y), DI.Name);
                if (GUI.Button(new Rect(FileRelativePos2.x + ((Count % XCount) * FileSpacing.x),
                    FileRelativePos2.y + ((Count / XCount) * FileSpacing.y), PicSize.x,
                    PicSize.y), DirTexture))
                {
                    // A second click on the highlighted folder enters it.
                    if (FilePath == DI.FullName)
                    {
                        try
                        {
                            DirectoryInfo DIE = new DirectoryInfo(DI.FullName);
                            // Listing the subfolders first makes an unreadable folder throw before
                            // DirPath or the selection changes, so the browser stays where it was
                            // and the catch only logs and plays SE_Error.
                            DirectoryInfo[] DI2 = DIE.GetDirectories();
                            DirPath = DI.FullName;
                            // Stops a thumbnail load still running for the old folder; it looks up
                            // indices in the rebuilt lists and would write into the wrong or a
                            // missing slot.
                            StopAllCoroutines();
                            FilePath = string.Empty;
                            FileName = string.Empty;
                            SelectID = -1;
                            InitialFileArea(DirPath);
                        }
                        catch (System.Exception e)
                        {
                            // Debug here binds to the global Debug class, whose calls are dropped
                            // unless RELEASE is defined.
                            Debug.Log(e.ToString());
                            // Needs an AudioSource on the same GameObject, as do the other error
                            // sounds.
                            GetComponent<AudioSource>().PlayOneShot(SE_Error);
                        }
                    }
                    else
                    {
                        //ギャラリー類対応させる時はここのswitch文で値を変更してください
                        switch (MyFileBrowser)
                        {
                            // In OpenDir mode a single click already makes the folder the answer;
                            // in the file modes FileName is cleared so OK cannot return a folder.
                            case FileBrowserType.OpenDir:
                                FileName = DI.FullName;
                            break;
                            case FileBrowserType.OpenFile:
                            case FileBrowserType.SaveFile:
                                FileName = string.Empty;
                            break;
                        }
                        FilePath = DI.FullName;
                        SelectID = Count;
                    }
                }
                Count+=1;
            }
            // Files are left out of the grid in OpenDir mode.
            if (MyFileBrowser!=FileBrowserType.OpenDir)
            {
                if (FArea_FileList.Count>0)
                {
                    foreach (FileInfo FI in FArea_FileList)
                    {
                        // Index into FArea_PicList, which runs parallel to FArea_FileList.
                        int num=FArea_FileList.IndexOf(FI);
                        GUI.Label(new Rect(FileRelativePos3.x + ((Count % XCount) * FileSpacing.x), FileRelativePos3.y + ((Count / XCount) * FileSpacing.y), TextSize.x, TextSize.y), FI.Name);
                        if (GUI.Button(new Rect(FileRelativePos2.x+ (Count % XCount) * FileSpacing.x, FileRelativePos2.y + (Count / XCount) * FileSpacing.y, PicSize.x, PicSize.y), FArea_PicList[num]))
                        {
                            switch (MyFileBrowser)
                            {
                                //ボタンをもう一度押すと決定する
                                case FileBrowserType.OpenFile:
                                case FileBrowserType.SaveFile:
                                    // A second click on the highlighted file confirms it, the same
                                    // as pressing OK.
                                    if (FilePath == FI.FullName)
                                    {
                                        ResultOK();
                                    }
                                    else
                                    {
                                        FilePath = FI.FullName;
                                        SelectID = Count;
                                        FileName = FI.Name;
                                    }
                                    break;
                                case FileBrowserType.OpenDir:
                                    SelectID = Count;
                                    break;
                            }
                        }
                        Count += 1;
                    }
                }
            }

            //View用の座標
            if (Count >XCount)
            {
                // With 10 items, XCount 8 and a 105 by 115 cell, this gives 840 by 232: one full
                // row wide and two rows tall, plus 2.
                FileView = new Vector2(XCount* FileSpacing.x,(Count/XCount+1)*FileSpacing.y+2);
            }
            else
            {
                // A partial first row keeps the width to the items shown; the height counts one
                // row more than Count / XCount, so even 0 items give one row.
                FileView = new Vector2(Count* FileSpacing.x,(Count/XCount+1)*FileSpacing.y+2);
            }

            GUI.EndScrollView();
           
            
            // Breadcrumb bar: Root sits in the leftmost slot, then the ancestors, with the current
            // folder in the rightmost slot.
            PathScrollPosition = GUI.BeginScrollView(PathScroll,PathScrollPosition, 
                new Rect(PathScroll.x,PathScroll.y,PathView.x,PathView.y));

                if (GUI.Button(new Rect(GrandBorder.x+PathBtnPos.x,GrandBorder.y+PathBtnPos.y,PathBtnSize.x,PathBtnSize.y),"Root "))
                {
                // Only clears the fields; the next frame takes the empty-DirPath branch and shows
                // the drive roots, so no listing is loaded here.
                DirPath=string.Empty;
                FilePath=string.Empty;
                FileName=string.Empty;
                SelectID=-1;
                }
                // PathID 1 is the current folder; slot PathCount - PathID puts it last and each
                // ancestor one slot further left, down to the drive root in slot 1.
                int PathID=1;
                while (true)
                    {
                        if (GUI.Button(new Rect(GrandBorder.x+PathBtnPos.x+(PathCount-PathID)*(PathBtnSize.x+MiniBorder),GrandBorder.y+PathBtnPos.y,PathBtnSize.x,PathBtnSize.y), di.Name))
                        {
                            // Jumping to an ancestor follows the same reset-and-reload steps as
                            // entering a folder from the grid.
                            DirPath = di.FullName;
                            StopAllCoroutines();
                            FilePath = string.Empty;
                            FileName=string.Empty;
                            SelectID=-1;
                            if (DirPath.Length != 0)
                            {
                                InitialFileArea(DirPath);
                            }
                        }
                        if (di.Parent == null)
                        {
                            break;
                        }
                        di = di.Parent;
                        PathID+=1;
                    }
                // Content width allows PathCount + 1 buttons.
                PathView = new Vector2((PathCount+1) * PathBtnSize.x, PathBtnSize.y);
            GUI.EndScrollView();
         

        }
        else
        {
            // Root view: the bar holds only the Root button, and the grid lists the drives from
            // RootDirectory.
            PathScrollPosition = GUI.BeginScrollView(PathScroll, PathScrollPosition,new Rect(PathScroll.x, PathScroll.y, PathView.x, PathView.y));
                    if (GUI.Button(new Rect(GrandBorder.x + PathBtnPos.x, GrandBorder.y + PathBtnPos.y, PathBtnSize.x, PathBtnSize.y), "Root"))
                    {
                        DirPath = string.Empty;
                        FileName = string.Empty;
                        FilePath = string.Empty;
                    }
                PathView = new Vector2(PathBtnSize.x, PathBtnSize.y);
            GUI.EndScrollView();

            //相対座標をスクロールビューの左上に設定
            FileScrollPosition = GUI.BeginScrollView(FileScroll,FileScrollPosition, 
            new Rect(FileScroll.x,FileScroll.y ,FileView.x,FileView.y));

                //フォーカスしているボタンがあったら色を変える
                if (SelectID > -1)
                {
                   GUI.DrawTexture(new Rect(FileRelativePos2.x + ((SelectID % XCount) * FileSpacing.x),FileRelativePos2.y + ((SelectID / XCount) * FileSpacing.y), PicSize.x,PicSize.y),BoxTexture);
                }


                int Count=0;
                foreach (string st in RootDirectory)
                {
                    DirectoryInfo DI=new DirectoryInfo(st);
                    GUI.Label(new Rect(FileRelativePos3.x + ((Count % XCount) * FileSpacing.x),FileRelativePos3.y + ((Count / XCount) * FileSpacing.y), TextSize.x,TextSize.y), DI.Name);
                    if (GUI.Button(new Rect(FileRelativePos2.x + ((Count % XCount) * FileSpacing.x),FileRelativePos2.y + ((Count / XCount) * FileSpacing.y), PicSize.x, PicSize.y), RootTexture))
                    {
                        // A second click on a highlighted drive enters it, after the same
                        // GetDirectories check used for folders.
                        if (FilePath == DI.FullName)
                        {
                            try
                            {
                                DirectoryInfo DIE = new DirectoryInfo(DI.FullName);
                                DirectoryInfo[] DI2 = DIE.GetDirectories();
                                DirPath = DI.FullName;
                                FilePath = string.Empty;
                                FileName = string.Empty;
                                SelectID = -1;
                                InitialFileArea(DirPath);
                            }
                    
                        catch (System.Exception e)
                        {
                            Debug.Log(e.ToString());
                            GetComponent<AudioSource>().PlayOneShot(SE_Error);
                        }
                      }
                      else
                      {
                        // Same single-click rule as for folders: only OpenDir mode takes the drive
                        // path as FileName.
                        switch (MyFileBrowser)
                        {
                            case FileBrowserType.OpenDir:
                                FileName = DI.FullName;
                            break;
                            case FileBrowserType.OpenFile:
                            case FileBrowserType.SaveFile:     
                                FileName = string.Empty;
                            break;
                            
                        }
                            FilePath=DI.FullName;
                            SelectID = Count;
                        }
                    
                    }
                        Count+=1;
                
                }
              
                //View用の座標
                if (Count >XCount)
                {
                    // Same sizing as the folder view, without the extra 2.
                    FileView = new Vector2(XCount* FileSpacing.x,(Count/XCount+1)*FileSpacing.y);
                }
                else
                {
                    FileView = new Vector2(Count* FileSpacing.x,(Count/XCount+1)*FileSpacing.y);
                }
            GUI.EndScrollView();
        }
 
        //ファイル振り分け
        switch (MyFileBrowser)
        {
            // Only SaveFile lets the user type FileName; the other modes show it read-only, filled
            // in by clicks.
            case FileBrowserType.SaveFile:
                GUI.Label(new Rect(EnterAreaTitlePos.x,OpenFileRect.height-EnterAreaTitlePos.y,EnterAreaPos.x-LeftBorder,EnterAreaSize.y),"FileName:");
                 // The width leaves room on the right for the extension box and the OK and Back
                 // buttons.
                 FileName = GUI.TextField(new Rect(EnterAreaPos.x,OpenFileRect.height-EnterAreaPos.y,OpenFileRect.width-(RightBorder+EnterAreaPos.x+EnterBtnSize.x*2+ExtensionBoxSize.x+MiniBorder*3),EnterAreaSize.y),FileName);
            break;
            case FileBrowserType.OpenFile:
                GUI.Label(new Rect(EnterAreaTitlePos.x,OpenFileRect.height-EnterAreaTitlePos.y,EnterAreaPos.x-LeftBorder,EnterAreaSize.y),"FileName:");
                GUI.Box(new Rect(EnterAreaPos.x,OpenFileRect.height-EnterAreaPos.y,OpenFileRect.width-(RightBorder+EnterAreaPos.x+EnterBtnSize.x*2+ExtensionBoxSize.x+MiniBorder*3),EnterAreaSize.y),FileName);
                break;
            case FileBrowserType.OpenDir:
                GUI.Label(new Rect(EnterAreaTitlePos.x,OpenFileRect.height-EnterAreaTitlePos.y,EnterAreaPos.x-LeftBorder,EnterAreaSize.y),"DirName:");
                GUI.Box(new Rect(EnterAreaPos.x,OpenFileRect.height-EnterAreaPos.y,OpenFileRect.width-(RightBorder+EnterAreaPos.x+EnterBtnSize.x*2+ExtensionBoxSize.x+MiniBorder*3),EnterAreaSize.y),FileName);
                break;
        }

        //入力エリアとOKボタン、戻るボタンを表示
        EnterBtnPos = new Vector2(OpenFileRect.width-(ExtensionBoxSize.x+EnterBtnSize.x*2+MiniBorder*2+RightBorder),OpenFileRect.height-EnterBtnSize.y-BottomBorder);
        // EnterBtnPos is recomputed from the window size on every draw, so a value set from
        // outside is overwritten; the extension box comes first, then OK and Back, each MiniBorder
        // apart.
        GUI.Box(new Rect(EnterBtnPos.x,EnterBtnPos.y,ExtensionBoxSize.x,ExtensionBoxSize.y),ExtensionString);
        if (GUI.Button(new Rect(EnterBtnPos.x + (ExtensionBoxSize.x + MiniBorder),EnterBtnPos.y, EnterBtnSize.x,EnterBtnSize.y), "OK"))
        {
            ResultOK();
        }
        if (GUI.Button(new Rect(EnterBtnPos.x+(ExtensionBoxSize.x+MiniBorder) + (EnterBtnSize.x+MiniBorder), EnterBtnPos.y, EnterBtnSize.x, EnterBtnSize.y),"Back"))
        {
            ResultBack();
        }

        //ウィンドウをドラッグで裏に隠せるように、ドラッグする場所を指定  
        if (DragWindowFlag == true)
        {
            // Called last so the controls above get their mouse events first; only the strip at
            // the top, TopBorder + MiniBorder high, drags the window.
            GUI.DragWindow(new Rect(0, 0, OpenFileRect.width, TopBorder+MiniBorder));
        }
    }

    /// <summary>
    /// Closes only when FileName is non-empty. In SaveFile mode the typed name is joined to DirPath
    /// with Path.Combine, since FilePath may not match the edited name; the other modes return
    /// FilePath, the full path of the clicked item.
    /// </summary>
    void ResultOK()
    {
			if (FileName.Length!=0)
		    {
		    	Show = false;
		        // Resetting FileView and SelectID keeps the next opening from starting with the
		        // old highlight and scroll size.
		        FileView = Vector2.zero;
		        SelectID = -1;

		        if (DialogResultOK!=null)
		        {
		            if (MyFileBrowser == FileBrowserType.SaveFile)
		            {       
							 DialogResultOK(Path.Combine(DirPath, FileName), FileName);  //SaveFileの場合ファイル名も返します
		            }
		            else
		            {
							DialogResultOK(FilePath,FileName);
		            }
		        }
		    }
			else
			{
				//エラー音なったりとかするので。
				GetComponent<AudioSource>().PlayOneShot(SE_Error);
			}
    }
    /// <summary>
    /// Clears DirPath too, so the next OpenFileBrowser skips listing and opens on the drive roots.
    /// The cancel delegate runs after the clearing, so it always receives two empty strings.
    /// </summary>
    void ResultBack()
    {
        Show = false;
        FileView = Vector2.zero;
			DirPath=string.Empty;
        FilePath = string.Empty;
        FileName = string.Empty;
        SelectID = -1;
        
        if (DialogResultCancel!=null)
        {
            DialogResultCancel(FilePath,FileName);
        }     
    }

    /// <summary>
    /// Prepares the window for the current mode; Extension {"Image", ".png", ".jpg"} gives the
    /// label Image(*.png;*.jpg;).
    /// </summary>
    void WindowRectSet()
    {
        if (FullScreenFlag==true)
        {
            // Full-screen mode ignores DefaultWindowRect and puts the window back at the origin on
            // every open.
            OpenFileRect = new Rect(0,0,Screen.width,Screen.height);
        }
        else
        {
            OpenFileRect = DefaultWindowRect;
        }
        //OpenFilebrowserの場合とSaveFilebrowserの場合は、FileNameがあるかどうかで分けます
        switch (MyFileBrowser)
        {
            case FileBrowserType.OpenFile:
                FileName = string.Empty;
                FilePath = string.Empty;
                ExtensionString = Extension[0] + "(";
                for (int i = 1; i < Extension.Length; i++)
                {
                    ExtensionString = ExtensionString + "*" + Extension[i] + ";";
                }
                ExtensionString = ExtensionString + ")";
                break;
            case FileBrowserType.SaveFile:
                // Starts the save dialog with a default name that OK already accepts.
                FileName = DefaultSaveFileName;
                FilePath = Path.Combine(DirPath, DefaultSaveFileName);
                ExtensionString = Extension[0] + "(";
                for (int i = 1; i < Extension.Length; i++)
                {
                    ExtensionString = ExtensionString + "*" + Extension[i] + ";";
                }
                ExtensionString = ExtensionString + ")";
                break;
            case FileBrowserType.OpenDir:            
                ExtensionString = "Directory";
                break;
        }

        // A default title is written only when the caller left Title empty.
        if (Title.Length == 0)
        {
            switch (MyFileBrowser)
            {
                case FileBrowserType.OpenFile:
                    Title = "OpenFileBrowser";
                break;
                case FileBrowserType.SaveFile:
                    Title = "SaveFileBrowser";
                break;
                case FileBrowserType.OpenDir:            
                    Title = "OpenDirectoryBrowser";
                break;
            }
        }


    }
    /// <summary>
    /// Loads one folder into the three grid lists and starts the thumbnail loader. Files must pass
    /// CheckshowFile and get a placeholder icon by extension; folders are all listed, unfiltered. A
    /// missing or unreadable folder makes GetFiles throw out of this method.
    /// </summary>
    void InitialFileArea(string Path)
    {

        // New lists rather than cleared ones, so a loader still looping over the old file list
        // does not see the new entries.
        FArea_FileList=new List<FileInfo>();
        FArea_PicList=new List<Texture2D>();
        FArea_DirList=new List<DirectoryInfo>();
        DirectoryInfo di = new DirectoryInfo(Path);  //fmパスからディレクトリ情報を取得
        foreach (var DI in di.GetFiles())   //DirectoryInfoの中からファイル名の一覧を取得
        {
            if (CheckshowFile(DI)==true)
            {
                FArea_FileList.Add(DI);
                // Each kept file adds exactly one icon, keeping both lists the same length: .mp3,
                // .wav, .ogg and .mp4 get AudioTexture, .jpg, .png and .bmp get PicTexture, and
                // anything else gets FileTexture.
                switch (DI.Extension.ToLower())
                {
                    case ".mp3":
                    case ".wav":
                    case ".ogg":
                    case ".mp4":
                        FArea_PicList.Add(AudioTexture);
                    break;
                    case ".jpg":
                    case ".png":
                    case ".bmp":
                        FArea_PicList.Add(PicTexture);
                    break;
                    default:
                        FArea_PicList.Add(FileTexture);    
                    break;
                }
            }
        }
   
        foreach (var DI in di.GetDirectories())   //DirectoryInfoの中からディレクトリ名の一覧を取得
        {
            FArea_DirList.Add(DI);
        }
        // Started last, once both lists are complete, because it indexes into them.
        StartCoroutine(SetPicTextures());
    }

    /// <summary>
    /// Replaces each image placeholder with the loaded picture, one file at a time; each yield
    /// waits for that read to finish before the next starts.
    /// </summary>
    IEnumerator SetPicTextures()
    {
      foreach (FileInfo F in FArea_FileList)
      {
          // Index taken before the yield, so the texture lands in the slot of the file that was
          // requested.
          int ID = FArea_FileList.IndexOf(F);
          if (CheckshowFile(F)==true)
          {
              switch (F.Extension.ToLower())
              {
                  case ".jpg":
                  case ".png":
                  case ".bmp":
                      WWW www = new WWW("file:///" + F.FullName);
                      yield return www;
                      FArea_PicList[ID] = www.texture;
                  break;
              }
          }
      }
    }

    //指定のパス(Path)にふくまれていたら選択可能にする
    public void GetFiles(string Path)
    {
        // Starts from an empty list on every call, so results from an earlier folder do not
        // remain.
        FileList = new List<FileInfo>();
        AddFileInfo(Path);
    }
    /// <summary>
    /// Depth first: a folder's own matching files come before those of its subfolders, so a.png
    /// beside sub/b.png gives a.png, then b.png. Nothing here catches an unreadable folder, so one
    /// ends the whole search with an exception.
    /// </summary>
    void AddFileInfo(string Path)
    {
        DirectoryInfo di = new DirectoryInfo(Path);  //fmパスからディレクトリ情報を取得

        foreach (var DI in di.GetFiles())   //DirectoryInfoの中からファイル名の一覧を取得
        {
            if (CheckshowFile(DI)==true)
            {
                FileList.Add(DI);
            }
        }

        foreach (var DI in di.GetDirectories())     //DirectoryInfoの中からディレクトリ名の一覧を取得
        {
            AddFileInfo(DI.FullName);   //save muti_directory files path
        }

		
    }

    //拡張子を確認してから追加するかどうか
    bool CheckshowFile(FileInfo F)
    {
        // Local flag that shadows the Show field; the field is left unchanged.
        bool Show=true;
        if (UseExtension == true)
        {
            Show=false;
            // Starts at 1 because element 0 is the label. Only the file side is lowercased, so
            // "Photo.PNG" becomes ".png" and matches ".png", while an entry written as ".PNG"
            // matches nothing.
            for (int i = 1; i < Extension.Length; i++)  
            {
                if (F.Extension.ToLower() == Extension[i])
                {
                    Show = true;
                    break;
                }
            }
        }
        return Show;
    }
    /// <summary>
    /// Flat list window for FileList with no breadcrumb bar; each icon has its name to the right,
    /// in a label as wide as the rest of the window.
    /// </summary>
    void OpenFileWindow2(int windowID)
    {
        Vector2 GrandBorder = new Vector2(LeftBorder,TopBorder)+new Vector2(0,PathAreaHeight+MiniBorder);  //大きさの元になる左上の座標

        //背景のラベル表示（表示文字なし）
        GUI.Box(new Rect(GrandBorder.x,GrandBorder.y,OpenFileRect.width-LeftBorder-RightBorder,OpenFileRect.height-GrandBorder.y-BottomBorder),string.Empty);

        // Cells are icon-sized with 2 * MiniBorder between rows, which is 100 by 120 with the
        // defaults.
        FileSpacing = new Vector2(PicSize.x,PicSize.y)+new Vector2(0,MiniBorder*2);

        //画像の幅を作成
        Vector2 FileRelativePos = GrandBorder+ new Vector2(MiniBorder,MiniBorder);   //画像ボタンの場所
        //ファイル名の場所
        Vector2 FileRelativePos2 = FileRelativePos+new Vector2(MiniBorder,MiniBorder);
        //ファイルが張り付いた時の名前の場所
        Vector2 FileRelativePos3 = FileRelativePos+new Vector2(MiniBorder+PicSize.x+MiniBorder,MiniBorder);

        //スクロールの範囲
        Rect FileScroll = new Rect(FileRelativePos.x,FileRelativePos.y,OpenFileRect.width-(LeftBorder+RightBorder+ScrollHeight),OpenFileRect.height-(GrandBorder.y+EnterAreaHeight+ScrollHeight));
        Vector2 FileArrow = new Vector2(OpenFileRect.width - (LeftBorder + RightBorder + ScrollHeight + PicSize.x), PicSize.y);
        FileScrollPosition = GUI.BeginScrollView(FileScroll, FileScrollPosition, 
            new Rect(FileScroll.x,FileScroll.y,FileView.x,FileView.y));


        //フォーカスしているボタンがあったら色を変える
        if (SelectID > -1)
        {
            GUI.DrawTexture(new Rect(FileRelativePos2.x + ((SelectID % XCount) * FileSpacing.x),
                FileRelativePos2.y + ((SelectID / XCount) * FileSpacing.y), PicSize.x,
                PicSize.y),BoxTexture);
        }

            int Count=0;
            if (FileList.Count>0)
            {
                foreach (FileInfo FI in FileList)
                {
                    GUI.Label(new Rect(FileRelativePos3.x + ((Count % XCount) * FileSpacing.x),
                        FileRelativePos3.y + ((Count / XCount) * FileSpacing.y), FileArrow.x,
                        FileArrow.y), FI.Name);
                    if (GUI.Button(new Rect(FileRelativePos2.x + ((Count % XCount) * FileSpacing.x),
                        FileRelativePos2.y + ((Count / XCount) * FileSpacing.y), PicSize.x,
                        PicSize.y), AudioTexture))
                    {
                        // Clicking the already chosen name closes the window without calling a
                        // delegate, leaving DirPath, FilePath and FileName for the caller to read.
                        // Matching is by name only, so a same-named file from another folder also
                        // closes it, keeping the first file's path.
                        if (FileName == FI.Name)
                        {
                            Show2 = false;
                        }
                        else
                        {
                            switch (MyFileBrowser)
                            {
                                case FileBrowserType.OpenFile:
                                case FileBrowserType.SaveFile:
                                    // DirPath becomes the file's own folder, which may be any
                                    // subfolder of the one searched.
                                    DirPath = FI.DirectoryName;
                                    FilePath = FI.FullName;
                                    SelectID = Count;
                                    FileName = FI.Name;
                                    break;
                                case FileBrowserType.OpenDir:
                                    SelectID = Count;
                                    break;
                            }
                        }
                    }
                    Count += 1;
                }
         
            }
            else
            {
                    // An empty FileList closes the window on its first draw and clears the
                    // selection fields.
                    Show2=false;
                    DirPath=string.Empty;
                    FilePath = string.Empty;
                    SelectID = -1;
                    FileName=string.Empty;
            }

            //View用の座標
            FileView = new Vector2(Count*FileSpacing.x,Count*FileSpacing.y+2);
            // The size set just above grows by one cell in both directions per item, so 3 items
            // with 100 by 120 cells give 300 by 362.
            GUI.EndScrollView();
    }
}
