/*
 * Draws a resizable box from one texture by cutting it into nine pieces: four corners of m_border
 * pixels square, four edges and a centre, each shown by its own child GameObject with a
 * SpriteRenderer. drawTo takes two opposite screen-pixel corners and turns them into world
 * positions through the main orthographic camera. It creates each piece the first time it is
 * needed, and later calls only move and rescale the same nine objects. Corners keep the size
 * m_pixcelScale gives them, while edges and the centre stretch to fill the space the corners
 * leave. Update does nothing, so the box changes only when drawTo is called.
 */
using UnityEngine;

public class AutoFillRectScript : MonoBehaviour {

	/** 自身に表示するハコの属性 **/
	public Texture2D m_tex;

	/** ハコの角 **/
	private GameObject m_tl;
	/// <summary>
	/// Each piece field stays null until a drawTo call that passes the size checks builds it; after
	/// that drawTo only moves and rescales the stored object.
	/// </summary>
	private GameObject m_tr;
	private GameObject m_bl;
	private GameObject m_br;

	/** ハコの辺 **/
	private GameObject m_tm;
	private GameObject m_bm;
	private GameObject m_ml;
	private GameObject m_mr;

	/** ハコの中 **/
	private GameObject m_mm;

	/** 画像の辺情報（「辺」というか、9分割した時の境界線の長さ）　正方形で作ってます **/
	public float m_border = 4.0f;

	/** 画像１ピクセル当たりの大きさを調整する変数 ここで大きさを調整する **/
	public float m_pixcelScale = 1.0f;

	void Start() {
	
	}

	void Update () {
	// 普段は更新てき処理はなにもしない（引数もらったら動くので、何か別のファンクションか何かで一回だけ呼び出して動く形になる想定）
	}

	// 指定した座標にハコ(Rect)を書く関数
	public void drawTo(float c_sx1, float c_sy1, float c_ex1, float c_ey1)
	{
		// The argument copies are reordered below so that sx,sy is the lower-left corner and ex,ey
		// the upper-right one, which lets callers pass the two corners in either order.
		float sx = c_sx1;
		float sy = c_sy1;
		float ex = c_ex1;
		float ey = c_ey1;
		if(sx > ex) {
			sx = c_ex1;
			ex = c_sx1;
		}
		if(sy > ey) {
			sy = c_ey1;
			ey = c_sy1;
		}
		// A box less than one screen pixel wide or high returns here, before any world conversion,
		// and leaves any earlier pieces where they were.
		if(ex-sx < 1.0f)
			return;
		if(ey-sy < 1.0f)
			return;

		// まずは4隅を作る
		/** 左下の隅 **/
		if(m_bl == null) {

			// Bottom-left corner: the texture's lower-left m_border square with pivot (0,0), so
			// its own lower-left point sits on (sx, sy); the other three corners use the matching
			// texture square and pivot to line up with their box corner.
			GameObject l_o = new GameObject();

			SpriteRenderer l_sr = l_o.AddComponent<SpriteRenderer>();
			
			Sprite l_sp = new Sprite();
			
			l_sp = Sprite.Create(m_tex, new Rect(0,0, m_border, m_border), new Vector2(0.0f, 0.0f));
			
			l_sr.sprite = l_sp;

			m_bl =l_o;
			
			l_o.name = "bl";
			
			// World position is set before the parent is assigned; assigning transform.parent
			// keeps the world position, so the piece stays on the converted point.
			l_o.transform.position = new Vector3(screenXtoGame(sx), screenYtoGame(sy), this.gameObject.transform.position.z);
			
			// Corners are scaled only by m_pixcelScale; with Sprite.Create's default 100 pixels
			// per unit, border 4 and scale 1 give a corner 0.04 world units square.
			l_o.transform.localScale = new Vector3(m_pixcelScale, m_pixcelScale, 1.0f);

			l_o.transform.parent = this.gameObject.transform;

		}else {
			m_bl.transform.position = new Vector3(screenXtoGame(sx), screenYtoGame(sy), this.gameObject.transform.position.z);
		}

		/** 左上の隅 **/
		if(m_tl == null) {
			
			GameObject l_o = new GameObject();
			
			SpriteRenderer l_sr = l_o.AddComponent<SpriteRenderer>();
			
			Sprite l_sp = new Sprite();
			
			// Texture rects count from the bottom-left, so the top corners start at row
			// m_tex.height - m_border.
			l_sp = Sprite.Create(m_tex, new Rect(0, m_tex.height-m_border, m_border, m_border), new Vector2(0.0f, 1.0f));
			
			l_sr.sprite = l_sp;
			
			m_tl =l_o;
			
			l_o.name = "tl";
			
			l_o.transform.position = new Vector3(screenXtoGame(sx), screenYtoGame(ey), this.gameObject.transform.position.z);
			
			l_o.transform.localScale = new Vector3(m_pixcelScale, m_pixcelScale, 1.0f);

			l_o.transform.parent = this.gameObject.transform;

		}else {
			m_tl.transform.position = new Vector3(screenXtoGame(sx), screenYtoGame(ey), this.gameObject.transform.position.z);
		}

		/** 右上の隅 **/
		if(m_tr == null) {
			
			GameObject l_o = new GameObject();
			
			SpriteRenderer l_sr = l_o.AddComponent<SpriteRenderer>();
			
			Sprite l_sp = new Sprite();
			
			l_sp = Sprite.Create(m_tex, new Rect(m_tex.width-m_border, m_tex.height-m_border, m_border, m_border), new Vector2(1.0f, 1.0f));
			
			l_sr.sprite = l_sp;
			
			m_tr =l_o;
			
			l_o.name = "tr";
			
			l_o.transform.position = new Vector3(screenXtoGame(ex), screenYtoGame(ey), this.gameObject.transform.position.z);
			
			l_o.transform.localScale = new Vector3(m_pixcelScale, m_pixcelScale, 1.0f);

			l_o.transform.parent = this.gameObject.transform;

		}else {
			m_tr.transform.position = new Vector3(screenXtoGame(ex), screenYtoGame(ey), this.gameObject.transform.position.z);
		}

		/** 右下 **/
		if(m_br == null) {
			
			GameObject l_o = new GameObject();
			
			SpriteRenderer l_sr = l_o.AddComponent<SpriteRenderer>();
			
			Sprite l_sp = new Sprite();
			
			l_sp = Sprite.Create(m_tex, new Rect(m_tex.width-m_border, 0.0f, m_border, m_border), new Vector2(1.0f, 0.0f));
			
			l_sr.sprite = l_sp;
			
			m_br =l_o;
			
			l_o.name = "br";
			
			l_o.transform.position = new Vector3(screenXtoGame(ex), screenYtoGame(sy), this.gameObject.transform.position.z);
			
			l_o.transform.localScale = new Vector3(m_pixcelScale, m_pixcelScale, 1.0f);

			l_o.transform.parent = this.gameObject.transform;

		}else {
			m_br.transform.position = new Vector3(screenXtoGame(ex), screenYtoGame(sy), this.gameObject.transform.position.z);
		}

		// 次に４辺を作る
		float l_x = screenXtoGame(ex)-screenXtoGame(sx) - m_tl.GetComponent<SpriteRenderer>().bounds.size.x * 2.0f;
		// l_y is the height between the bottom and top corners, with the bottom-left corner's
		// height used for both.
		float l_y = screenYtoGame(ey)-screenYtoGame(sy) - m_bl.GetComponent<SpriteRenderer>().bounds.size.y * 2.0f;

		// 念のためマイナスだったときは接近してほしい
		if(l_x < 0.0f)
			l_x = 0.01f;
		// When the box is smaller than two corners, both gaps fall back to 0.01 instead of going
		// negative, since a negative gap would give the stretched pieces a negative scale and flip
		// them.
		if(l_y < 0.0f)
			l_y = 0.01f;

		/** 上側 **/
		if(m_tm == null) {
			
			GameObject l_o = new GameObject();
			
			SpriteRenderer l_sr = l_o.AddComponent<SpriteRenderer>();
			
			Sprite l_sp = new Sprite();
			
			// Top edge: the texture strip between the two top corners, with pivot (0,1) so it
			// hangs down from the top line, starting just right of the top-left corner.
			l_sp = Sprite.Create(m_tex, new Rect(m_border, m_tex.height-m_border, m_tex.width-m_border*2, m_border), new Vector2(0.0f, 1.0f));
			
			l_sr.sprite = l_sp;
			
			m_tm =l_o;
			
			l_o.name = "tm";
			
			l_o.transform.position = new Vector3(screenXtoGame(sx) +
			                                     m_tl.GetComponent<SpriteRenderer>().bounds.size.x,
			                                     screenYtoGame(ey), this.gameObject.transform.position.z);
			
			// Dividing the rendered width by the current x scale gives the sprite's unscaled
			// width, so this x scale makes the rendered width equal l_x; e.g. a 56-pixel strip
			// (0.56 units) and l_x 4.36 give about 7.79.
			l_o.transform.localScale = new Vector3(l_x / (l_o.GetComponent<SpriteRenderer>().bounds.size.x / l_o.transform.localScale.x), m_pixcelScale, 1.0f);

			l_o.transform.parent = this.gameObject.transform;

		}else {
			m_tm.transform.position = new Vector3(screenXtoGame(sx) + m_tl.GetComponent<SpriteRenderer>().bounds.size.x, screenYtoGame(ey), this.gameObject.transform.position.z);
			// Rerunning the formula on a piece that is already stretched still works, because its
			// current scale is divided out first.
			m_tm.transform.localScale = new Vector3(l_x / (m_tm.GetComponent<SpriteRenderer>().bounds.size.x / m_tm.transform.localScale.x), m_pixcelScale, 1.0f);
		}
		

		/** 下側 **/
		if(m_bm == null) {
			
			GameObject l_o = new GameObject();
			
			SpriteRenderer l_sr = l_o.AddComponent<SpriteRenderer>();
			
			Sprite l_sp = new Sprite();
			
			// Bottom edge: the same strip taken from the bottom row, with pivot (0,0) so it rests
			// on sy.
			l_sp = Sprite.Create(m_tex, new Rect(m_border, 0.0f, m_tex.width-m_border*2, m_border), new Vector2(0.0f, 0.0f));
			
			l_sr.sprite = l_sp;
			
			m_bm =l_o;
			
			l_o.name = "bm";
			
			l_o.transform.position = new Vector3(screenXtoGame(sx) +
			                                     m_tl.GetComponent<SpriteRenderer>().bounds.size.x,
			                                     screenYtoGame(sy), this.gameObject.transform.position.z);
			
			l_o.transform.localScale = new Vector3(l_x / (l_o.GetComponent<SpriteRenderer>().bounds.size.x / l_o.transform.localScale.x), m_pixcelScale, 1.0f);

			l_o.transform.parent = this.gameObject.transform;

		}else {
			m_bm.transform.position = new Vector3(screenXtoGame(sx) + m_tl.GetComponent<SpriteRenderer>().bounds.size.x, screenYtoGame(sy), this.gameObject.transform.position.z);
			m_bm.transform.localScale = new Vector3(l_x / (m_bm.GetComponent<SpriteRenderer>().bounds.size.x / m_bm.transform.localScale.x), m_pixcelScale, 1.0f);
		}

		/** 左側 **/
		if(m_ml == null) {
			
			GameObject l_o = new GameObject();
			
			SpriteRenderer l_sr = l_o.AddComponent<SpriteRenderer>();
			
			Sprite l_sp = new Sprite();
			
			// Left edge: the texture column between the left corners, with pivot (0,0), placed
			// above the bottom-left corner and stretched in y to l_y.
			l_sp = Sprite.Create(m_tex, new Rect(0.0f, m_border, m_border, m_tex.height-m_border*2), new Vector2(0.0f, 0.0f));
			
			l_sr.sprite = l_sp;
			
			m_ml = l_o;
			
			l_o.name = "ml";
			
			l_o.transform.position = new Vector3(screenXtoGame(sx), screenYtoGame(sy) + m_bl.GetComponent<SpriteRenderer>().bounds.size.y, this.gameObject.transform.position.z);

			l_o.transform.localScale = new Vector3(m_pixcelScale, l_y / (l_o.GetComponent<SpriteRenderer>().bounds.size.y / l_o.transform.localScale.y), 1.0f);

			l_o.transform.parent = this.gameObject.transform;

		}else {
			m_ml.transform.position = new Vector3(screenXtoGame(sx), screenYtoGame(sy) + m_bl.GetComponent<SpriteRenderer>().bounds.size.y, this.gameObject.transform.position.z);
			m_ml.transform.localScale = new Vector3(m_pixcelScale, l_y / (m_ml.GetComponent<SpriteRenderer>().bounds.size.y / m_ml.transform.localScale.y), 1.0f);
		}
		/** 右側 **/
		if(m_mr == null) {
			
			GameObject l_o = new GameObject();
			
			SpriteRenderer l_sr = l_o.AddComponent<SpriteRenderer>();
			
			Sprite l_sp = new Sprite();
			
			// Right edge: pivot (1,0), so its right side lies on ex.
			l_sp = Sprite.Create(m_tex, new Rect(m_tex.width-m_border, m_border, m_border, m_tex.height-m_border*2), new Vector2(1.0f, 0.0f));
			
			l_sr.sprite = l_sp;
			
			m_mr =l_o;
			
			l_o.name = "mr";
			
			l_o.transform.position = new Vector3(screenXtoGame(ex), screenYtoGame(sy) + m_bl.GetComponent<SpriteRenderer>().bounds.size.y, this.gameObject.transform.position.z);

			l_o.transform.localScale = new Vector3(m_pixcelScale, l_y / (l_o.GetComponent<SpriteRenderer>().bounds.size.y / l_o.transform.localScale.y), 1.0f);
		
			l_o.transform.parent = this.gameObject.transform;

		}else {
			m_mr.transform.position = new Vector3(screenXtoGame(ex), screenYtoGame(sy) + m_bl.GetComponent<SpriteRenderer>().bounds.size.y, this.gameObject.transform.position.z);
			m_mr.transform.localScale = new Vector3(m_pixcelScale, l_y / (m_mr.GetComponent<SpriteRenderer>().bounds.size.y / m_mr.transform.localScale.y), 1.0f);
		}

		/** 中 **/
		if(m_mm == null) {
			
			GameObject l_o = new GameObject();
			
			SpriteRenderer l_sr = l_o.AddComponent<SpriteRenderer>();
			
			Sprite l_sp = new Sprite();
			
			// Centre: the whole inner area of the texture, with pivot (0,0), placed past the
			// bottom-left corner's width and height and stretched on both axes to l_x by l_y.
			l_sp = Sprite.Create(m_tex, new Rect(m_border, m_border, m_tex.width-m_border*2, m_tex.height-m_border*2), new Vector2(0.0f, 0.0f));
			
			l_sr.sprite = l_sp;
			
			m_mm =l_o;
			
			l_o.name = "mm";
			
			l_o.transform.position = new Vector3(screenXtoGame(sx) + m_bl.GetComponent<SpriteRenderer>().bounds.size.x, screenYtoGame(sy) + m_bl.GetComponent<SpriteRenderer>().bounds.size.y, this.gameObject.transform.position.z);

			l_o.transform.localScale = new Vector3(l_x / (l_o.GetComponent<SpriteRenderer>().bounds.size.x / l_o.transform.localScale.x), l_y / (l_o.GetComponent<SpriteRenderer>().bounds.size.y / l_o.transform.localScale.y), 1.0f);

			l_o.transform.parent = this.gameObject.transform;

		}else {
			m_mm.transform.position = new Vector3(screenXtoGame(sx) + m_bl.GetComponent<SpriteRenderer>().bounds.size.x, screenYtoGame(sy) + m_bl.GetComponent<SpriteRenderer>().bounds.size.y, this.gameObject.transform.position.z);
			m_mm.transform.localScale = new Vector3(l_x / (m_mm.GetComponent<SpriteRenderer>().bounds.size.x / m_mm.transform.localScale.x), l_y / (m_mm.GetComponent<SpriteRenderer>().bounds.size.y / m_mm.transform.localScale.y), 1.0f);
		}
	}

	/** スクリーン座標からゲーム内部の座標 **/
	private float screenXtoGame(float c_x) {
		// The visible world width is the aspect ratio times the view height of 2 ×
		// orthographicSize, and the pixel's share of Screen.width is spread across it, centred on
		// the camera; with 1600x900 and size 5 the width is about 17.78, so pixel 0 maps to camera
		// x − 8.89 and pixel 800 to camera x.
		float l_size = Camera.main.GetComponent<Camera>().orthographicSize;

		float l_width = Screen.width;
		float l_height = Screen.height;
		float l_screenSizeInGame = l_width/l_height * (l_size * 2.0f);
		return c_x / Screen.width * l_screenSizeInGame - l_screenSizeInGame/2.0f + Camera.main.GetComponent<Camera>().transform.position.x;
	}
	private float screenYtoGame(float c_y) {
		float l_size = Camera.main.GetComponent<Camera>().orthographicSize;
		// The same mapping for y over 2 × orthographicSize: with size 5, pixel 0 is camera y − 5
		// and pixel Screen.height is camera y + 5.
		return c_y / Screen.height * l_size * 2.0f - l_size + Camera.main.GetComponent<Camera>().transform.position.y;
	}

	// ゲームないぶの座標をスクリーン座標に変換（マウス
	private float gameXtoScreen(float c_x) {
		float l_size = Camera.main.GetComponent<Camera>().orthographicSize;
		
		float l_width = Screen.width;
		float l_height = Screen.height;
		float l_screenSizeInGame = l_width/l_height * (l_size * 2.0f);
		// Inverse of screenXtoGame: shifts to the left edge of the view, then multiplies by pixels
		// per unit, Screen.height / (2 × size), which is also the horizontal rate because the view
		// width follows the aspect ratio; camera x maps back to Screen.width / 2.
		return (c_x - Camera.main.GetComponent<Camera>().transform.position.x + l_screenSizeInGame/2.0f) * (Screen.height / (l_size * 2.0f));
	}
	private float gameYtoScreen(float c_y) {
		float l_size = Camera.main.GetComponent<Camera>().orthographicSize;
		// Inverse of screenYtoGame: camera y maps back to Screen.height / 2.
		return (c_y - Camera.main.GetComponent<Camera>().transform.position.y + l_size) * (Screen.height / (l_size * 2.0f));
	}

	// てんしじょうのおおきさを調べる
	private float getScreenWidthInGame() {
		float l_size = Camera.main.GetComponent<Camera>().orthographicSize;
		
		float l_width = Screen.width;
		float l_height = Screen.height;
		float l_screenSizeInGame = l_width/l_height * (l_size * 2.0f);
		// The same visible world width that screenXtoGame spreads pixels over.
		return l_screenSizeInGame;
	}
	private float getScreenHeightInGame() {
		float l_size = Camera.main.GetComponent<Camera>().orthographicSize;
		// The visible world height is twice the orthographic size.
		return l_size * 2.0f;
	}
}
