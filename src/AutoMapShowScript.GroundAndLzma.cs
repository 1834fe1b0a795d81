/*
 * Turns tile-map cells of one tile id into ground colliders and builds tiled background sprites,
 * and also holds orthographic camera/screen conversions and LZMA file compression. Both ground
 * builders mark the cells they claim in a grid, merge matching cells into rectangular blocks, and
 * place each block as a child of an "OWLayer<id>" object. Each block calls autoMake once per cell
 * and gets two BoxCollider2Ds: a thin solid strip along its top and a wider trigger. The LZMA pair
 * share one file layout: 5 encoder property bytes, an 8-byte uncompressed length, then the
 * compressed stream.
 */
using UnityEngine;
using System;
using System.IO;
using SevenZip.Compression.LZMA;

public partial class AutoMapShowScript : MonoBehaviour
{
	/// <summary>
	/// Scans column by column. It starts a block at each unclaimed surface cell, grows the block
	/// right along the row, then grows it down through rows that match across its full width.
	/// </summary>
	private void autoMakeBGround(int c_layer,int c_target){
		int nrealLayer = m_mainLayer + c_layer;
		// Deletes the previous container first, so a rebuild does not stack a second set of
		// blocks.
		GameObject go = GameObject.Find("OWLayer" + c_target);
		if(go != null){
			DestroyImmediate(go);
		}
		gameObject.layer = LayerMask.NameToLayer("bground");
		gameObject.tag = "bground";
		// Cells set to 1 belong to a block, so no cell is merged twice.
		int[,] finded = new int[m_width,m_height];
		for(int a=0;a<m_width;a++){
			for(int b=0;b<m_height;b++){
				finded[a,b] = 0;
			}
		}
		int nnumber = 0;
		float faddY = 0;
		float fsubY = 0;
		// Negative, so the later "-= faddX" and "+= faddX" steps pull each side of the solid box
		// 0.02 inward.
		float faddX = -0.02f;
		float fwidth = m_tiledWdith;
		float fheight = m_tiledHeight;
		for(int x = 0;x<m_width;x++){
			for(int y = m_height-1;y>=0;y--){
				// A block may only start where the cell above is not the target, so every block's
				// top edge lies on a surface.
				if(getTiledID(nrealLayer,x,y) == c_target && finded[x,y] == 0 
					&& getTiledID(nrealLayer,x,y+1) != c_target){
					Debug.Log("finded a row");
					// Checked before the increment, so at most 81 blocks are built. The 82nd seed
					// returns and leaves the remaining cells without colliders.
					if(nnumber > 80){
						return;
					}
					nnumber ++;
					GameObject temp = GameObject.Find("OWLayer" + c_target + "_" + x.ToString() + "_" + y.ToString ());
					DestroyImmediate(temp);
					go = GameObject.Find("OWLayer" + c_target);
					if(go == null){
						go = new GameObject();
						go.transform.position = transform.position + new Vector3(0,0,0.1f * c_target);
						go.transform.parent = transform;
						go.name = "OWLayer" + c_target;
					}
					temp = new GameObject();
					temp.transform.position = go.transform.position;
					temp.transform.parent = go.transform;
					temp.name = "OWLayer" + c_target + "_" + x.ToString() + "_" + y.ToString ();
					temp.layer = LayerMask.NameToLayer("bground");
					temp.tag = "bground";
					// Corners in units relative to the map. The top edge is (y+1)*height because a
					// cell spans y*height up to (y+1)*height.
					Vector2 leftTop = new Vector2(x * fwidth,y * fheight + fheight);
					Vector2 rightBottom = new Vector2(x * fwidth + fwidth, y * fheight);
					finded[x,y] = 1;
					autoMake(x,y,c_target,temp);
					int fx = x + 1;
					// Example: x=2 with cells 3 and 4 matching and 5 not gives fx=5, then fx--
					// makes it 4, so the block spans columns 2..4 and rightBottom.x = 5*width.
					for(fx = x+1;fx<m_width;fx++){
						if(getTiledID(nrealLayer,fx,y) == c_target && finded[fx,y] == 0
							&& getTiledID(nrealLayer,fx,y+1) != c_target){
							rightBottom.x += fwidth;
							finded[fx,y] = 1;
							autoMake(fx,y,c_target,temp);
						}else{
							fx--;
							break;
						}
					}
					// When the run reaches the map's right edge, the loop ends with fx == m_width,
					// and this clamps it back to the last column.
					if(fx >= m_width){
						fx = m_width -1;
					}
					// A row below joins the block only if every column x..fx matches and is
					// unclaimed. The first row that fails stops the downward growth.
					for(int i = y - 1;i>=0;i--){
						int rowHasGap = 0;
						for(int j = x;j<=fx;j++){
							if(getTiledID(nrealLayer,j,i) != c_target || finded[j,i] != 0){
								rowHasGap = 1;
							}
						}
						if(rowHasGap == 0){
							for(int j = x;j<=fx;j++){
								finded[j,i] = 1;
								autoMake(j,i,c_target,temp);
							}
							rightBottom.y -= fheight;
						}else{
							break;
						}
					}
					BoxCollider2D b2d = temp.AddComponent<BoxCollider2D>();
					OWGroundScript os = temp.AddComponent<OWGroundScript>();
					os.m_ground = b2d;
					Vector2 leftTopp = leftTop;
					Vector2 rightBottomm = rightBottom;
					// The solid strip is one third of a cell high, but at least 0.1, and its top
					// is at the block's top edge.
					rightBottomm.y = leftTopp.y - m_tiledHeight / 3;
					if(leftTopp.y - rightBottomm.y < 0.1f){
						rightBottomm.y = leftTopp.y - 0.1f;
					}
					leftTopp.y -= faddY;
					rightBottomm.y += fsubY;
					leftTopp.x -= faddX;
					rightBottomm.x += faddX;
					// The center and size are divided by the parent's scale to get local units.
					// Example: cells 2..4 in row 5 with 1x1 cells and scale 1 give x 2.02..4.98
					// and y 5.667..6, so the offset is (3.5, 5.833) and the size is (2.96, 0.333).
					b2d.offset = new Vector2((leftTopp.x  + (rightBottomm.x - leftTopp.x)/2) / transform.localScale.x,(leftTopp.y - (leftTopp.y - rightBottomm.y)/2)/transform.localScale.y);
					b2d.size = new Vector2((rightBottomm.x - leftTopp.x)/transform.localScale.x,(leftTopp.y - rightBottomm.y)/transform.localScale.y);
					// The second box runs from a sixth of a cell below the top down to the block's
					// bottom. After the 0.02 inset it extends a third of a cell past each side,
					// and it is a trigger, not a solid surface.
					b2d = temp.AddComponent<BoxCollider2D>();
					leftTopp = leftTop;
					rightBottomm = rightBottom;
					leftTopp.y = leftTopp.y - m_tiledHeight / 6;
					leftTopp.x -= faddX;
					rightBottomm.x += faddX;
					leftTopp.x -= m_tiledWdith /3;
					rightBottomm.x += m_tiledWdith /3;
					b2d.offset = new Vector2((leftTopp.x  + (rightBottomm.x - leftTopp.x)/2) / transform.localScale.x,(leftTopp.y - (leftTopp.y - rightBottomm.y)/2)/transform.localScale.y);
					b2d.size = new Vector2((rightBottomm.x - leftTopp.x)/transform.localScale.x,(leftTopp.y - rightBottomm.y)/transform.localScale.y);
					b2d.isTrigger = true;
				}
			}
		}
	}

	/// <summary>
	/// Same block building as autoMakeBGround, but tagged "owground" on the "ground" layer. It
	/// scans rows from the top, needs no empty cell above, and never grows downward, so each block
	/// is one row tall.
	/// </summary>
	private void autoMakeOWGround(int c_layer,int c_target){
		int nrealLayer = m_mainLayer + c_layer;
		GameObject go = GameObject.Find("OWLayer" + c_target);
		if(go != null){
			DestroyImmediate(go);
		}
		gameObject.layer = LayerMask.NameToLayer("ground");
		gameObject.tag = "owground";
		int[,] finded = new int[m_width,m_height];
		for(int a=0;a<m_width;a++){
			for(int b=0;b<m_height;b++){
				finded[a,b] = 0;
			}
		}
		int nnumber = 0;
		float faddY = 0;
		float fsubY = 0;
		float faddX = -0.02f;
		float fwidth = m_tiledWdith;
		float fheight = m_tiledHeight;
		for(int y = m_height-1;y>=0;y--){
			for(int x = 0;x<m_width;x++){
				if(getTiledID(nrealLayer,x,y) == c_target && finded[x,y] == 0){
					Debug.Log("finded a row");
					if(nnumber > 80){
						return;
					}
					nnumber ++;
					GameObject temp = GameObject.Find("OWLayer" + c_target + "_" + x.ToString() + "_" + y.ToString ());
					DestroyImmediate(temp);
					go = GameObject.Find("OWLayer" + c_target);
					if(go == null){
						go = new GameObject();
						go.transform.position = transform.position + new Vector3(0,0,0.1f * c_target);
						go.transform.parent = transform;
						go.name = "OWLayer" + c_target;
					}
					temp = new GameObject();
					temp.transform.position = go.transform.position;
					temp.transform.parent = go.transform;
					temp.name = "OWLayer" + c_target + "_" + x.ToString() + "_" + y.ToString ();
					temp.layer = LayerMask.NameToLayer("ground");
					temp.tag = "owground";
					Vector2 leftTop = new Vector2(x * fwidth,y * fheight + fheight);
					Vector2 rightBottom = new Vector2(x * fwidth + fwidth, y * fheight);
					finded[x,y] = 1;
					autoMake(x,y,c_target,temp);
					int fx = x + 1;
					for(fx = x+1;fx<m_width;fx++){
						if(getTiledID(nrealLayer,fx,y) == c_target && finded[fx,y] == 0){
							rightBottom.x += fwidth;
							finded[fx,y] = 1;
							autoMake(fx,y,c_target,temp);
						}else{
							fx--;
							break;
						}
					}
					if(fx >= m_width){
						fx = m_width -1;
					}
					BoxCollider2D b2d = temp.AddComponent<BoxCollider2D>();
					OWGroundScript os = temp.AddComponent<OWGroundScript>();
					os.m_ground = b2d;
					Vector2 leftTopp = leftTop;
					Vector2 rightBottomm = rightBottom;
					rightBottomm.y = leftTopp.y - m_tiledHeight / 3;
					if(leftTopp.y - rightBottomm.y < 0.1f){
						rightBottomm.y = leftTopp.y - 0.1f;
					}
					leftTopp.y -= faddY;
					rightBottomm.y += fsubY;
					leftTopp.x -= faddX;
					rightBottomm.x += faddX;
					b2d.offset = new Vector2((leftTopp.x  + (rightBottomm.x - leftTopp.x)/2) / transform.localScale.x,(leftTopp.y - (leftTopp.y - rightBottomm.y)/2)/transform.localScale.y);
					b2d.size = new Vector2((rightBottomm.x - leftTopp.x)/transform.localScale.x,(leftTopp.y - rightBottomm.y)/transform.localScale.y);
					b2d = temp.AddComponent<BoxCollider2D>();
					leftTopp = leftTop;
					rightBottomm = rightBottom;
					leftTopp.y = leftTopp.y - m_tiledHeight / 6;
					leftTopp.x -= faddX;
					rightBottomm.x += faddX;
					leftTopp.x -= m_tiledWdith /3;
					rightBottomm.x += m_tiledWdith /3;
					b2d.offset = new Vector2((leftTopp.x  + (rightBottomm.x - leftTopp.x)/2) / transform.localScale.x,(leftTopp.y - (leftTopp.y - rightBottomm.y)/2)/transform.localScale.y);
					b2d.size = new Vector2((rightBottomm.x - leftTopp.x)/transform.localScale.x,(leftTopp.y - rightBottomm.y)/transform.localScale.y);
					b2d.isTrigger = true;
				}
			}
		}
	}

	//layer 0; layer 1
	private void autoMakeBackground(int c_l,Vector2 c_size){
		// c_l selects resource A (0) or B (1). A null or empty name, or any other c_l, builds
		// nothing.
		string str = string.Empty;
		
		if(c_l == 0){
			str = m_backgroundARes;
		}
		if(c_l == 1){
			str = m_backgroundBRes;
		}
		if(str == null){
			return;
		}
		if(str == string.Empty){
			return;
		}
		if(str.Length <= 0){
			return;
		}
		GameObject gg = new GameObject();
		gg.transform.position = transform.position;
		gg.transform.parent = transform;
		if(c_l == 0){
			gg.name = "BackgroundA";
		}
		if(c_l == 1){
			gg.name = "BackgroundB";
		}
		// Enlarges the size factors so that the map width and height scaled by them cover at least
		// one screen height in world units.
		if(m_backgroundASize.x * m_tiledWdith * m_width < getScreenHeightInGame()){
			m_backgroundASize.x = getScreenHeightInGame() / (m_tiledWdith * m_width);
		}
		if(m_backgroundASize.y * m_tiledHeight * m_height < getScreenHeightInGame()){
			m_backgroundASize.y = getScreenHeightInGame() / (m_tiledHeight * m_height);
		}
		float fsumWidth = 0;
		float fsumHeight = 0;
		float fcurHeight = 0;
		// The outer index counts rows and the inner index counts columns, with at most 600 of
		// each. A row ends once its summed width passes the map width times c_size.x, and rows
		// stop once their summed height passes the map height times c_size.y.
		for(int x = 0;x<600;x++){
			fsumWidth = 0;
			for(int y = 0;y<600;y++){
				GameObject ss = new GameObject();
				SpriteRenderer ssr = ss.AddComponent<SpriteRenderer>();
				ssr.sprite = Resources.Load<Sprite>(str);
				ss.transform.localScale = new Vector3(pixcelScale,pixcelScale,1);
				ss.transform.parent = gg.transform;
				// Sprites are laid edge to edge from the map origin, each positioned by its
				// center.
				Vector3 v = new Vector3(y * ssr.bounds.size.x + ssr.bounds.size.x /2 + transform.position.x,
				                        x * ssr.bounds.size.y + ssr.bounds.size.y /2 + transform.position.y,
				                        transform.position.z);
				ss.transform.position = v;
				fsumWidth = fsumWidth + ssr.bounds.size.x;
				if(fsumWidth > m_tiledWdith * m_width * c_size.x){
					fcurHeight = ssr.bounds.size.y;
					break;
				}
				
			}
			fsumHeight += fcurHeight;
			if(fsumHeight > m_tiledHeight * m_height * c_size.y){
				break;
			}
		}
		// Pushes layer 0 to z+55 and layer 1 to z+60, behind the OWLayer containers at 0.1 per
		// tile id.
		gg.transform.position = transform.position + new Vector3(0,0,(c_l+1)*5 + 50);
	}

	/// <summary>
	/// World width is aspect × 2 × orthographic size. Example: 1920×1080 with size 5 gives width
	/// 17.78, so screen x 960 maps to the camera's x.
	/// </summary>
	private float screenXtoGame(float c_x){
		float fortho = Camera.main.GetComponent<Camera>().orthographicSize;
		float sw = Screen.width;
		float sh = Screen.height;
		float fgw = sw / sh * (fortho * 2);
		return c_x / Screen.width * fgw - fgw / 2 + Camera.main.GetComponent<Camera>().transform.position.x;
	}
	private float screenYtoGame(float c_y){
		float fortho = Camera.main.GetComponent<Camera>().orthographicSize;
		return c_y / Screen.height * fortho * 2 - fortho + Camera.main.GetComponent<Camera>().transform.position.y;
	}
	/// <summary>
	/// The inverse of screenXtoGame. Screen.height/(2*ortho) equals Screen.width/fgw, so one
	/// pixels-per-unit factor serves both axes.
	/// </summary>
	private float gameXtoScreen(float c_x){
		float fortho = Camera.main.GetComponent<Camera>().orthographicSize;
		float sw = Screen.width;
		float sh = Screen.height;
		float fgw = sw / sh * (fortho * 2);
		return (c_x - Camera.main.GetComponent<Camera>().transform.position.x + fgw / 2)  * (Screen.height / (fortho * 2));
	}
	private float gameYtoScreen(float c_y){
		float fortho = Camera.main.GetComponent<Camera>().orthographicSize;
		return (c_y - Camera.main.GetComponent<Camera>().transform.position.y + fortho) * (Screen.height / (fortho * 2));
	}
	private float getScreenWidthInGame(){
		float fortho = Camera.main.GetComponent<Camera>().orthographicSize;
		float sw = Screen.width;
		float sh = Screen.height;
		float fgw = sw / sh * (fortho * 2);
		return fgw;
	}
	/// <summary>
	/// The visible world height of an orthographic camera is twice its orthographicSize.
	/// </summary>
	private float getScreenHeightInGame(){
		float fortho = Camera.main.GetComponent<Camera>().orthographicSize;
		return fortho * 2;
	}

	/// <summary>
	/// Writes the properties, then the input length as 8 bytes, then the encoded data, which is the
	/// header DecompressFileLZMA expects.
	/// </summary>
	static void CompressFileLZMA(string inFile, string outFile)
	{
		SevenZip.Compression.LZMA.Encoder coder = new SevenZip.Compression.LZMA.Encoder();
		// The streams are closed on the way out, a failed Code call included.
		using FileStream input = new FileStream(inFile, FileMode.Open);
		using FileStream output = new FileStream(outFile, FileMode.Create);
		
		// Write the encoder properties
		coder.WriteCoderProperties(output);
		
		// Write the decompressed file size.
		output.Write(System.BitConverter.GetBytes(input.Length), 0, 8);
		
		// Encode the file.
		coder.Code(input, output, input.Length, -1, null);
		output.Flush();
		output.Close();
		input.Close();
	}
	static void DecompressFileLZMA(string inFile, string outFile)
	{
		SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
		using FileStream input = new FileStream(inFile, FileMode.Open);
		using FileStream output = new FileStream(outFile, FileMode.Create);
		
		// Read the decoder properties
		byte[] properties = new byte[5];
		// Reads the header in the order CompressFileLZMA wrote it. BitConverter uses the machine's
		// byte order on both sides.
		input.Read(properties, 0, 5);
		
		// Read in the decompress file size.
		byte[] fileLengthBytes = new byte[8];
		input.Read(fileLengthBytes, 0, 8);
		long fileLength = System.BitConverter.ToInt64(fileLengthBytes, 0);
		
		// Decompress the file.
		coder.SetDecoderProperties(properties);
		// fileLength tells the decoder how many bytes to produce.
		coder.Code(input, output, input.Length, fileLength, null);
		output.Flush();
		output.Close();
		input.Close();
	}

}
