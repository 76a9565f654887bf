// 게임 공용 열거형

// 보드를 깨는 방식
public enum CRASH_TYPE
{
    ONE,        // 한 번에 깨지는 보드
    DOUBLE,     // 두 번 쳐야 깨지는 보드
    POWER,      // 슈퍼펀치로 깬 보드
}

// TimeGauge 가 끝났을 때 할 일 (씬에서 지정)
public enum TIMER_RESULT
{
    NONE,       // 게이지만 닫는다
    TIME_OVER,  // 시간 초과: 보너스 타임 또는 결과 화면
}

// PlayerPrefs "checkFB" 에 저장되는 페이스북 연동 상태
public enum FB_RESULT
{
    NONE = 0,       // 아직 선택하지 않음
    LATER = 1,      // 나중에 하기 (그냥 로그인)
    SUCCESS = 2,    // 연동 및 보상 완료
}
