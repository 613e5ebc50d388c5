/*
 * m8api.c - stand-in for the kit's ATmega8 layer (libm8Api.a): input and output lines, the
 * 10 kHz tick (time, timers, motor PWM, IR remote sampling), servo pulses on Timer1 and the
 * Bluetooth remote on the UART. Pin map in schoolkits.h.
 */
#define F_CPU 8000000UL
#include <avr/io.h>
#include <avr/interrupt.h>
#include <util/delay.h>
#include "schoolkits.h"

void setServo(unsigned char servoNum, unsigned char servoPos);

static volatile unsigned int sOut;		/* lines set by setOut, bit n-1 = line n */
static volatile unsigned int sServoHigh;	/* line of the servo pulse now high */
static volatile unsigned char sMotorLine[4];	/* line number pulsed by each motor, 0 = none */
static volatile unsigned char sMotorSpd[4];
static volatile unsigned char sServoPos[5];
static volatile unsigned long sTime, sCountStart, sCountEnd;
static volatile unsigned int sUserTimer;
static volatile unsigned char sPhase, sTick;
static volatile unsigned char sIrPort = 7, sIrPrev = 1, sIrGap, sIrBits, sIrAge;
static volatile unsigned long sIrData;
static volatile unsigned int sIrCode, sBtCode;
static volatile unsigned char sBtPos, sBtLow;

/* Writes the line word (setOut | motor PWM | servo pulse) to the pins. */
static void update(void)
{
	unsigned int w = sOut | sServoHigh;
	unsigned char i;

	for (i = 0; i < 4; i++)
		if (sMotorLine[i] && sPhase < sMotorSpd[i])
			w |= 1 << (sMotorLine[i] - 1);
	PORTB = (PORTB & 0xC0) | (w & 0x3F);
	PORTD = (PORTD & 0x1F) | ((w >> 1) & 0xE0);
}

void initInput(void)
{
	DDRC &= ~0x3F;
	DDRD &= ~(1 << PD2);
}

unsigned char getIn(unsigned char portIn)
{
	if (portIn >= 1 && portIn <= 6)
		return (PINC >> (portIn - 1)) & 1;
	if (portIn == 7)
		return (PIND >> PD2) & 1;
	return 0;
}

unsigned char getIn1(void) { return getIn(1); }
unsigned char getIn2(void) { return getIn(2); }
unsigned char getIn3(void) { return getIn(3); }
unsigned char getIn4(void) { return getIn(4); }
unsigned char getIn5(void) { return getIn(5); }
unsigned char getIn6(void) { return getIn(6); }
unsigned char getIn7(void) { return getIn(7); }

void initOutput(void)
{
	DDRB |= 0x3F;
	DDRD |= 0xE0 | (1 << PD4);
	clearOut();
}

void clearOut(void)
{
	unsigned char i;

	cli();
	sOut = 0;
	for (i = 0; i < 4; i++)
		sMotorLine[i] = 0;
	for (i = 0; i < 5; i++)
		sServoPos[i] = 0;
	update();
	sei();
}

unsigned int getOutFlag(void)
{
	return sOut;
}

void setOut(unsigned char portOut, unsigned char onOff)
{
	if (portOut < 1 || portOut > 9)
		return;
	cli();
	if (onOff)
		sOut |= 1 << (portOut - 1);
	else
		sOut &= ~(1 << (portOut - 1));
	update();
	sei();
}

void setOut1(unsigned char onOff) { setOut(1, onOff); }
void setOut2(unsigned char onOff) { setOut(2, onOff); }
void setOut3(unsigned char onOff) { setOut(3, onOff); }
void setOut4(unsigned char onOff) { setOut(4, onOff); }
void setOut5(unsigned char onOff) { setOut(5, onOff); }
void setOut6(unsigned char onOff) { setOut(6, onOff); }
void setOut7(unsigned char onOff) { setOut(7, onOff); }
void setOut8(unsigned char onOff) { setOut(8, onOff); }
void setOut9(unsigned char onOff) { setOut(9, onOff); }

/* Motor port 0/2/4/6 drives lines port+1 (DIR_CW) and port+2 (DIR_CCW) with a 15-step PWM. */
void setMotor(unsigned char mtPort, unsigned char mtDir, unsigned char mtSpd)
{
	unsigned char m = mtPort / 2, fw = mtPort + 1, bw = mtPort + 2;

	if (m > 3)
		return;
	if (mtSpd > 15)
		mtSpd = 15;
	cli();
	sOut &= ~((1 << (fw - 1)) | (1 << (bw - 1)));
	sMotorLine[m] = 0;
	if (mtDir == BRAKE)
		sOut |= (1 << (fw - 1)) | (1 << (bw - 1));
	else if (mtDir != STOP && mtSpd > 0)
	{
		sMotorLine[m] = (mtDir == DIR_CCW) ? bw : fw;
		sMotorSpd[m] = mtSpd;
	}
	update();
	sei();
}

/* Servo 1..5 on lines 1..5: 1..214 gives a 509..2426 us pulse every 20 ms, 0 none. */
void setServo(unsigned char servoNum, unsigned char servoPos)
{
	if (servoNum >= 1 && servoNum <= 5)
		sServoPos[servoNum - 1] = servoPos;
}

/* Timer1 compare A: one servo slot after another, the rest of the 20 ms frame as slot 5. */
ISR(TIMER1_COMPA_vect)
{
	static unsigned char slot;
	static unsigned int used;
	unsigned int width;

	sServoHigh = 0;
	if (slot < 5 && sServoPos[slot])
	{
		sServoHigh = 1 << slot;
		width = 500 + sServoPos[slot] * 9;
	}
	else if (slot < 5)
		width = 500;
	else
		width = 20000 - used;
	update();
	OCR1A = width - 1;
	used = (slot < 5) ? used + width : 0;
	slot = (slot < 5) ? slot + 1 : 0;
}

/* Timer2 at 10 kHz: motor PWM phase, millisecond time and timers, IR remote sampling. */
ISR(TIMER2_COMP_vect)
{
	unsigned char level;

	if (++sPhase >= 15)
		sPhase = 0;
	update();

	if (++sTick >= 10)
	{
		sTick = 0;
		sTime++;
		if (sUserTimer)
			sUserTimer--;
		if (sIrAge < 150 && ++sIrAge == 150)
			sIrCode = 0;
	}

	/* NEC frames: the time between falling edges gives lead (13.5 ms), repeat (11.25 ms),
	   bit 0 (1.125 ms) and bit 1 (2.25 ms); the third byte is the key's command. */
	level = getIn(sIrPort);
	if (sIrGap < 255)
		sIrGap++;
	if (sIrPrev && !level)
	{
		if (sIrGap >= 125 && sIrGap <= 145)
		{
			sIrBits = 0;
			sIrData = 0;
		}
		else if (sIrGap >= 105 && sIrGap < 125)
		{
			if (sIrCode)
				sIrAge = 0;
		}
		else if (sIrBits < 32 && sIrGap >= 8 && sIrGap <= 28)
		{
			sIrData >>= 1;
			if (sIrGap > 16)
				sIrData |= 0x80000000UL;
			if (++sIrBits == 32)
			{
				sIrCode = 0x0100 | (unsigned char)(sIrData >> 16);
				sIrAge = 0;
			}
		}
		else
			sIrBits = 32;
		sIrGap = 0;
	}
	sIrPrev = level;
}

/* Bluetooth pad frames: 0xFF, low byte, high byte of the button word. */
ISR(USART_RXC_vect)
{
	unsigned char c = UDR;

	if (sBtPos == 0)
	{
		if (c == 0xFF)
			sBtPos = 1;
	}
	else if (sBtPos == 1)
	{
		sBtLow = c;
		sBtPos = 2;
	}
	else
	{
		sBtCode = sBtLow | ((unsigned int)c << 8);
		sBtPos = 0;
	}
}

void initRemocon(void)
{
	UBRRH = 0;
	UBRRL = 51;			/* 9600 baud at 8 MHz */
	UCSRB = (1 << RXEN) | (1 << RXCIE);
	UCSRC = (1 << URSEL) | (1 << UCSZ1) | (1 << UCSZ0);
	sIrCode = 0;
	sBtCode = 0;
}

/* The IR key while one is held (last frame or repeat under 150 ms ago), else the pad's word. */
unsigned int getRemocon(void)
{
	unsigned int code;

	cli();
	code = sIrCode ? sIrCode : sBtCode;
	sei();
	return code;
}

void setRemoconPort(unsigned char portIn)
{
	sIrPort = portIn;
}

void initDelay(void)
{
	TCCR2 = (1 << WGM21) | (1 << CS21);	/* CTC, 8 MHz / 8 */
	OCR2 = 99;				/* 10 kHz */
	TCCR1A = 0;
	TCCR1B = (1 << WGM12) | (1 << CS11);	/* CTC on OCR1A, 1 MHz */
	OCR1A = 20000 - 1;
	TIMSK |= (1 << OCIE2) | (1 << OCIE1A);
	sei();
}

void delayMs(unsigned int msTime)
{
	while (msTime--)
		_delay_ms(1);
}

void resetTime(void)
{
	cli();
	sTime = 0;
	sei();
}

unsigned long getTime(void)
{
	unsigned long t;

	cli();
	t = sTime;
	sei();
	return t;
}

void setUserTimer(unsigned int msTime)
{
	cli();
	sUserTimer = msTime;
	sei();
}

unsigned int getUserTimer(void)
{
	unsigned int t;

	cli();
	t = sUserTimer;
	sei();
	return t;
}

void setMsecTimer(unsigned int msTime)
{
	setUserTimer(msTime);
}

void setSecTimer(unsigned int secTime)
{
	setUserTimer(secTime * 1000);
}

unsigned int getSecTimer(void)
{
	return (getUserTimer() + 999) / 1000;
}

/* Digit 0..9 as a seven-segment pattern, segments a..g on lines 1..7. */
void setSegment(unsigned char num)
{
	static const unsigned char digits[10] = { 0x3F, 0x06, 0x5B, 0x4F, 0x66, 0x6D, 0x7D, 0x07, 0x7F, 0x6F };
	unsigned char i;

	for (i = 0; i < 7; i++)
		setOut(i + 1, (num < 10) ? (digits[num] >> i) & 1 : 0);
}

void startCounter(void)
{
	sCountStart = getTime();
	sCountEnd = 0;
}

void endCounter(void)
{
	sCountEnd = getTime();
}

/* Milliseconds from startCounter to endCounter, or to now while the counter runs. */
unsigned long timeCounter(void)
{
	return (sCountEnd ? sCountEnd : getTime()) - sCountStart;
}

void ledOnOff(unsigned char onOff)
{
	if (onOff)
		PORTD |= 1 << PD4;
	else
		PORTD &= ~(1 << PD4);
}
