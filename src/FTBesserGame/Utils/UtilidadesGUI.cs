/*
 * Static helpers for Unity's immediate-mode GUI that turn screen fractions into pixel rects and
 * back, fit an aspect ratio inside a box, place sub-rects inside a base rect, read drag deltas
 * from the first touch, and align GUILayout content through callbacks. The conversion helpers read
 * Screen.width and Screen.height on every call, so their results follow the current resolution.
 * The alignment helpers open and close GUILayout groups, so they belong inside OnGUI.
 */
using UnityEngine;
using System;

public class UtilidadesGUI {
	
	public delegate void DibujaCallback();
	
	private static bool _inicializado = false;
	
	private static void Inicializar() {
		_inicializado = true;
	}
	
	/// <summary>
	/// Arguments are fractions of the screen; on an 800x600 screen, (0.25, 0.5, 0.5, 0.1) gives
	/// x=200, y=300, w=400, h=60.
	/// </summary>
	public static Rect GetCoordenadasAbsolutas(float x, float y, float w, float h) {
		if( !_inicializado ) Inicializar();
		return new Rect( x*Screen.width, y*Screen.height, w*Screen.width, h*Screen.height );
	}
	
	public static Rect GetCoordenadasAbsolutas(Rect coordenadas) {
		if( !_inicializado ) Inicializar();
		return GetCoordenadasAbsolutas(coordenadas.x, coordenadas.y, coordenadas.width, coordenadas.height);
	}
	
	public static float GetAnchoAbsoluto(float w) {
		return w*Screen.width;
	}
	
	public static float GetAltoAbsoluto(float h) {
		return h*Screen.height;
	}
	
	/// <summary>
	/// Returns the largest rect whose width/height equals ratioAMantener, centered in limites. It
	/// tries full height first and falls back to full width. Example: limites (0,0,400,300) with
	/// ratio 2 needs width 600 &gt; 400, so width 400, height 200, y=50.
	/// </summary>
	public static Rect CalcularAreaMaximaRatio(Rect limites, float ratioAMantener) {
		float altoNecesario = limites.height;
		float anchoNecesario = altoNecesario*ratioAMantener;
		if( anchoNecesario > limites.width ) {
			anchoNecesario = limites.width;
			altoNecesario = anchoNecesario/ratioAMantener;
		}

		return new Rect( limites.x + limites.width/2f - anchoNecesario/2f,
			limites.y + limites.height/2f - altoNecesario/2f,
			anchoNecesario, altoNecesario );
	}
	
	/// <summary>
	/// Reverses GetCoordenadasAbsolutas by dividing pixels by the current screen size.
	/// </summary>
	public static Rect GetCoordenadasNormalizadas(Rect coordenadas) {
		if( !_inicializado ) Inicializar();
		return new Rect( coordenadas.x/Screen.width, coordenadas.y/Screen.height,
			coordenadas.width/Screen.width, coordenadas.height/Screen.height );
	}
	
	public static Vector2 GetCoordenadasNormalizadas(Vector2 coordenadas) {
		if( !_inicializado ) Inicializar();
		return new Vector2( coordenadas.x/Screen.width, coordenadas.y/Screen.height );
	}
	
	/// <summary>
	/// Only the first touch counts, and only in the Moved phase with its position inside rect. X is
	/// negated and Y kept. Any other case gives a zero vector.
	/// </summary>
	public static Vector2 GetDeltaPositionRect(Rect rect) {
		if( Input.touchCount>0 ) {
			if( Input.GetTouch(0).phase == TouchPhase.Moved ) {
				Touch t = Input.GetTouch(0);
				if( rect.Contains(t.position) )
					return new Vector2(-t.deltaPosition.x,t.deltaPosition.y);
			}
		}
		return new Vector2();
	}
	
	/// <summary>
	/// Callers feed the previous result back each frame. A moving touch inside rect returns its
	/// delta.
	/// </summary>
	public static Vector2 GetDeltaPositionRectInercia(Rect rect, Vector2 valorPrevio) {
		if( Input.touchCount>0 ) {
			Touch t = Input.GetTouch(0);
			if( rect.Contains(t.position) ) {
				if( Input.GetTouch(0).phase == TouchPhase.Moved ) {
					return new Vector2(-t.deltaPosition.x,t.deltaPosition.y);
				} else {
					// The touch is inside rect but not moving, so the value is pulled toward zero
					// at ten times the per-frame rate.
					return Vector2.Lerp(valorPrevio, new Vector2(), Time.deltaTime*10f);
				}
			}
		}
		// With no touch, or a touch outside rect, the value glides toward zero slowly, which gives
		// the inertia.
		return Vector2.Lerp(valorPrevio, new Vector2(),Time.deltaTime*1f);
	}
	
	/// <summary>
	/// Passing the callback in the right-hand slot puts its content after both flexible spaces,
	/// against the right edge.
	/// </summary>
	public static void AlineaDerecha( GUIStyle style, DibujaCallback cb ) {
		AlineaHorizontal( style, null, null, cb );
    }
	
	public static void AlineaIzquierda( GUIStyle style, DibujaCallback cb ) {
		AlineaHorizontal( style, cb, null, null );
    }
	
	public static void AlineaCentro( GUIStyle style, DibujaCallback cb ) {
		AlineaHorizontal( style, null, cb, null );
    }
	
	public static void AlineaArriba( GUIStyle style, DibujaCallback cb ) {
		AlineaVertical( style, cb, null, null );
    }
	
	public static void AlineaAbaj( GUIStyle style, DibujaCallback cb ) {
		AlineaVertical( style, null, null, cb );
    }
	
	public static void AlineaCentroVertical( GUIStyle style, DibujaCallback cb ) {
		AlineaVertical( style, null, cb, null );
    }      
	
	/// <summary>
	/// The two FlexibleSpace calls share the leftover width, so the left, middle and right slots
	/// are pushed apart. Null slots simply draw nothing.
	/// </summary>
	public static void AlineaHorizontal( GUIStyle style, DibujaCallback izq, DibujaCallback centro, DibujaCallback der ) {
		GUILayout.BeginHorizontal( style );
        if( izq!=null ) izq();
        GUILayout.FlexibleSpace();
        if( centro!=null ) centro();
        GUILayout.FlexibleSpace();
        if( der!=null ) der();
        GUILayout.EndHorizontal();
    }
 
	public static void AlineaVertical( GUIStyle style, DibujaCallback arr, DibujaCallback centro, DibujaCallback abajo ) {
        GUILayout.BeginVertical( style );
        if( arr!=null ) arr();
        GUILayout.FlexibleSpace();
        if( centro!=null ) centro();
        GUILayout.FlexibleSpace();
        if( abajo!=null ) abajo();
        GUILayout.EndVertical();
    }

    /// <summary>
    /// Reserves layout space sized as fractions w and h of r's size; r's position is not used.
    /// </summary>
    public static Rect GetLayoutRect(Rect r, float w, float h) {
        return GUILayoutUtility.GetRect(r.width * w, r.height * h);
    }

    /// <summary>
    /// w and h are fractions of rect_base's size. The anchor places the result relative to
    /// rect_base's origin, and that origin is added at the end. Example: base (10,20,200,100),
    /// w=h=0.5, MiddleCenter gives a 100x50 rect at (60,45).
    /// </summary>
    public static Rect GetAlignedRect(Rect rect_base, float w, float h, TextAnchor anchor) {

        Rect r = new Rect(0f, 0f, rect_base.width * w, rect_base.height * h);
        switch (anchor) {
            case TextAnchor.LowerCenter:
                {
                    r.y = rect_base.height - r.height;
                    r.x = rect_base.width / 2f - r.width / 2f;
                }break;
            case TextAnchor.LowerLeft:
                {
                    r.y = rect_base.height - r.height;
                    r.x = 0f;
                }
                break;
            case TextAnchor.LowerRight:
                {
                    r.y = rect_base.height - r.height;
                    r.x = rect_base.width - r.width;
                }
                break;
            case TextAnchor.MiddleCenter:
                {
                    r.y = rect_base.height / 2f - r.height / 2f;
                    r.x = rect_base.width / 2f - r.width / 2f;
                }
                break;
            case TextAnchor.MiddleLeft:
                {
                    r.y = rect_base.height / 2f - r.height / 2f;
                    r.x = 0f;
                }
                break;
            case TextAnchor.MiddleRight:
                {
                    r.y = rect_base.height / 2f - r.height / 2f;
                    r.x = rect_base.width - r.width;
                }
                break;
            case TextAnchor.UpperCenter:
                {
                    r.y = 0f;
                    r.x = rect_base.width / 2f - r.width / 2f;
                }
                break;
            case TextAnchor.UpperLeft:
                {
                    r.y = 0f;
                    r.x = 0f;
                }
                break;
            case TextAnchor.UpperRight:
                {
                    r.y = 0f;
                    r.x = rect_base.width - r.width;
                }
                break;
        }
		r.x+=rect_base.x;
		r.y+=rect_base.y;
        return r;
    }

    /// <summary>
    /// normalized is scaled by rect_base's size, and offset is then added in pixels. Example: base
    /// (0,0,200,100), normalized (0.1,0.1,0.5,0.5), offset (5,0,-10,0) gives (25,10,90,50) before
    /// rect_base's origin is added.
    /// </summary>
    public static Rect GetInsideRect(Rect rect_base, Rect normalized, Rect offset) {
        Rect r;
        r = new Rect();
		
        r.width = normalized.width * rect_base.width + offset.width;
        r.height = normalized.height * rect_base.height + offset.height;
        r.x = normalized.x * rect_base.width + offset.x;
        r.y = normalized.y * rect_base.height + offset.y;
			r.x+=rect_base.x;
		r.y+=rect_base.y;
        return r;
    }
	
	/// <summary>
	/// Same as the three-argument overload with a zero pixel offset.
	/// </summary>
	public static Rect GetInsideRect(Rect rect_base, Rect normalized) {
		return GetInsideRect(rect_base, normalized , new Rect(0f,0f,0f,0f));
    }
	
}
